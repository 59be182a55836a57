/*
 * Loads the car database from an XML text resource when Instance is first read, and answers
 * lookups by id over it. It manages the player's cars in PlayerData: adding them and choosing the
 * current one. It can also snapshot upgrade levels before a race and put them back afterwards.
 * ParseColor turns hex strings into colours for presets and decal colours.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The cars, decals and colours of the car data file, and the player's cars kept in PlayerData.
/// </summary>
public class CarManager {
    /// <summary>
    /// The XML root is CarData, and each array starts empty.
    /// </summary>
    [Serializable]
    [XmlRoot("CarData")]
    public class Database {
        [XmlArrayItem("car")] public CarData[] cars = new CarData[0];
        [XmlArrayItem("decal")] public DecalData[] decals = new DecalData[0];
        [XmlArrayItem("color")] public string[] decalColors = new string[0];
        [XmlArrayItem("price")] public int[] upgradePrices = new int[0];
    }

    public const string Path = "CarData";

    private static CarManager instance;
    public static CarManager Instance {
        get {
            // The first read of Instance loads and parses the data file.
            if (instance == null) {
                instance = new CarManager();
            }
            return instance;
        }
    }

    public Database data;
    public bool suppressAutomaticFitting;
    private Dictionary<UpgradeType, int> preRaceUpgrades;
    private string preRaceCarId;

    public CarManager() {
        TextAsset file = Resources.Load(Path) as TextAsset;
        data = FileManager.GetFromXMLFile<Database>(file);
    }

    public CarData GetCar(string carId) {
        // Returns the first car with the id, or null.
        return Array.Find(data.cars, c => c.id == carId);
    }

    public DecalData GetDecal(string decalId) {
        return Array.Find(data.decals, d => d.id == decalId);
    }

    /// <summary>
    /// An out-of-range index gives white instead of throwing.
    /// </summary>
    public Color GetDecalColor(int colorId) {
        if (colorId < 0 || colorId >= data.decalColors.Length)
            return Color.white;
        return ParseColor(data.decalColors[colorId]);
    }

    public CarColorPreset GetColor(string carId, int colorIndex) {
        CarData car = GetCar(carId);
        // Gives null for an unknown car or an index outside its presets.
        if (car == null || colorIndex < 0 || colorIndex >= car.colors.Length)
            return null;
        return car.colors[colorIndex];
    }

    /// <summary>
    /// Searches every car of the model and returns the first group with the id. Cars sharing a
    /// model therefore share part groups.
    /// </summary>
    public CarPartGroupData GetPartGroupForModel(string modelId, string partGroupId) {
        foreach (CarData car in data.cars) {
            if (car.modelId == modelId) {
                CarPartGroupData group = Array.Find(car.partGroups, g => g.id == partGroupId);
                if (group != null)
                    return group;
            }
        }
        return null;
    }

    private PlayerCar GetPlayerCar(string carId) {
        return PlayerData.Cars.Find(c => c.carId == carId);
    }

    public PlayerCar AddPlayerCar(string carId) {
        PlayerCar car = GetPlayerCar(carId);
        // Adds and saves only a known car that is not yet owned. It returns the owned car, or null
        // for an unknown id.
        if (car == null && GetCar(carId) != null) {
            car = new PlayerCar { carId = carId };
            PlayerData.Cars.Add(car);
            PlayerData.Save();
        }
        return car;
    }

    public bool PlayerHasAnyCars() {
        return PlayerData.Cars.Count > 0;
    }

    public PlayerCar CurrentPlayerCar {
        get {
            PlayerCar car = GetPlayerCar(PlayerData.CurrentCarId);
            // If the stored id matches no owned car, this falls back to the first one without
            // storing it. The result is null only when no car is owned.
            return car != null || !PlayerHasAnyCars() ? car : PlayerData.Cars[0];
        }
    }

    public string CurrentPlayerCarId {
        get {
            PlayerCar car = CurrentPlayerCar;
            return car == null ? null : car.carId;
        }
        set { PlayerData.CurrentCarId = value; }
    }

    public CarData CurrentPlayerCarData {
        get {
            PlayerCar car = CurrentPlayerCar;
            return car == null ? null : car.Data;
        }
    }

    /// <summary>
    /// Snapshots each upgrade's used level of the current car; RestorePreRaceUpgrades needs this
    /// first.
    /// </summary>
    public void RecordPreRaceUpgrades() {
        PlayerCar car = CurrentPlayerCar;
        preRaceCarId = car == null ? null : car.carId;
        preRaceUpgrades = new Dictionary<UpgradeType, int>();
        if (car != null) {
            foreach (KeyValuePair<UpgradeType, CarUpgradeStatus> pair in car.upgradeStatuses)
                preRaceUpgrades[pair.Key] = pair.Value.UsedLevel;
        }
    }

    public void RestorePreRaceUpgrades() {
        PlayerCar car = GetPlayerCar(preRaceCarId);
        if (car == null || preRaceUpgrades == null)
            return;
        foreach (KeyValuePair<UpgradeType, int> pair in preRaceUpgrades)
            car.SetUsedUpgradeStage(pair.Key, pair.Value);
        // Clearing the snapshot makes a second restore do nothing until the next record.
        preRaceUpgrades = null;
    }

    public static Color ParseColor(string hex) {
        if (string.IsNullOrEmpty(hex))
            return Color.white;
        // Non-hex text makes uint.Parse throw.
        uint v = uint.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
        // Six or fewer digits are RRGGBB and get full alpha; eight are RRGGBBAA. Example:
        // "#FF8000" becomes 0xFF8000FF, giving r=1, g≈0.5, b=0 and a=1.
        if (hex.TrimStart('#').Length <= 6)
            v = (v << 8) | 0xFF;
        return new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
    }
}
