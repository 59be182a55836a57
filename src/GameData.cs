/*
 * Game-wide values loaded from the GameData XML in Resources and shared through the lazily filled
 * instance. The nested classes group the tutorial, mechanic, delivery and shop values, and
 * raceTiers and credits hold lists.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class GameData {
    [Serializable]
    public class TutorialData {
        public int maxPerfectRetries;
        public float changedTooFastDuration;
    }

    [Serializable]
    public class MechanicData {
        public int fullRefillCost;
    }

    [Serializable]
    public class DeliveryData {
        /// <summary>
        /// Seconds until a car arrives; DeliveryManager adds them to the current time.
        /// </summary>
        public int carSeconds;
        /// <summary>
        /// Premium price of skipping a car delivery, with upgradeSkipPrice doing the same for
        /// upgrades.
        /// </summary>
        public int carSkipPrice;
        public int upgradeSeconds;
        public int upgradeSkipPrice;
    }

    [Serializable]
    public class ShopData {
        public StarterPackData[] starterPacks;
    }

    public const string Path = "GameData";

    private static GameData loaded;
    /// <summary>
    /// The first access loads the file and later ones return the cached object; calling Load again
    /// replaces it.
    /// </summary>
    public static GameData instance {
        get {
            if(loaded == null) {
                Load();
            }
            return loaded;
        }
    }

    public int fuelRefillSeconds;
    public int baseMaxFuel;
    public int extendedMaxFuel;
    public int facebookLoginReward;
    public int raterRaceCount;
    public int raterWinCount;
    public float[] shiftOffsets;
    public TutorialData tutorialData;
    public MechanicData mechanic;
    public DeliveryData delivery;
    public ShopData shopData;
    public RaceTier[] raceTiers;
    /// <summary>
    /// Each credit is a "line" item inside the credits element.
    /// </summary>
    [XmlArrayItem("line")] public string[] credits;

    [XmlIgnore]
    public string creditsJoined {
        // Joins the lines with newlines; a missing list gives an empty string.
        get { return credits == null ? string.Empty : string.Join("\n", credits); }
    }

    public static GameData Load() {
        TextAsset file = Resources.Load(Path) as TextAsset;
        loaded = FileManager.GetFromXMLFile<GameData>(file);
        return loaded;
    }
}
