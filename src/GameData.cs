using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class GameData {
    [Serializable]
    public class TutorialData {
        public int maxPerfectRetries = 2;
        public float changedTooFastDuration = 1.5f;
    }

    [Serializable]
    public class MechanicData {
        public int fullRefillCost = 10;
    }

    [Serializable]
    public class ShopData {
        public StarterPackData[] starterPacks;
    }

    public const string Path = "GameData";

    private static GameData loaded;
    public static GameData instance {
        get {
            if(loaded == null) {
                Load();
            }
            return loaded;
        }
    }

    public int fuelRefillSeconds = 600;
    public int facebookLoginReward = 5;
    public float[] shiftOffsets;
    public TutorialData tutorialData;
    public MechanicData mechanic;
    public ShopData shopData;
    public RaceTier[] raceTiers;
    [XmlArrayItem("line")] public string[] credits;

    [XmlIgnore]
    public string creditsJoined {
        get { return credits == null ? string.Empty : string.Join("\n", credits); }
    }

    public static GameData Load() {
        TextAsset file = Resources.Load(Path) as TextAsset;
        loaded = FileManager.GetFromXMLFile<GameData>(file);
        return loaded;
    }
}
