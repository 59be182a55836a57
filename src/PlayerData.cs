/*
 * Keeps the player's profile, fuel, currencies and cars in one serializable record, stored as XML
 * text under one preferences key. The record loads on first use. Most setters write it back and
 * then raise ChangedEvent, which the menu bar uses to refresh its fuel countdown. The Facebook
 * reward flag saves without raising the event, and the car list is handed out as the live list, so
 * changes made to it are stored only by the next save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PlayerData {
    [Serializable]
    public class SaveData {
        public string name = string.Empty;
        /// <summary>
        /// A new record starts with a full base tank, read from GameData when the record is
        /// created.
        /// </summary>
        public float fuel = GameData.instance.baseMaxFuel;
        public bool unlimitedFuel;
        public bool fuelTankExtension;
        public bool receivedRewardForFacebook;
        public int standard;
        public int premium;
        public string currentCarId;
        public List<PlayerCar> cars = new List<PlayerCar>();
        public DeliveryManager.Delivery delivery;
    }

    private const string PrefsKey = "PlayerData";

    public static event EventExtensions.EventDelegate ChangedEvent;
    public static event EventExtensions.EventDelegate FuelTankExtendedEvent;

    private static SaveData data;
    private static SaveData Data {
        get {
            if(data == null) {
                Init();
            }
            return data;
        }
    }

    public static void Init() {
        string xml = PlayerPrefs.GetString(PrefsKey);
        // Init replaces any record already loaded, so calling it again drops changes that were not
        // saved.
        data = string.IsNullOrEmpty(xml) ? new SaveData() : FileManager.GetFromXMLText<SaveData>(xml);
    }

    public static void Save() {
        PlayerPrefs.SetString(PrefsKey, FileManager.XMLTextFromObject(Data));
        PlayerPrefs.Save();
    }

    private static void Changed() {
        Save();
        // Saving before notifying means the stored copy is already current when the listeners run.
        ChangedEvent.Fire();
    }

    #region Fuel

    public static float Fuel { get { return Data.fuel; } }
    public static int MaxFuel { get { return Data.fuelTankExtension ? GameData.instance.extendedMaxFuel : GameData.instance.baseMaxFuel; } }
    public static bool UnlimitedFuel { get { return Data.unlimitedFuel; } }
    public static bool FuelTankExtension { get { return Data.fuelTankExtension; } }

    public static bool IsFuelFull() {
        // Unlimited fuel always counts as full; otherwise full means at least MaxFuel, which
        // depends on the tank extension.
        return UnlimitedFuel || Data.fuel >= MaxFuel;
    }

    public static void AddFuel(int amount) {
        // Adding is capped at the current maximum: with 8 of 10 fuel and 5 added, fuel becomes 10.
        Data.fuel = Mathf.Min(Data.fuel + amount, MaxFuel);
        Changed();
    }

    public static void SpendFuel(int amount) {
        if(!UnlimitedFuel) {
            // Spending stops at zero, and under unlimited fuel it changes nothing and raises no
            // event.
            Data.fuel = Mathf.Max(Data.fuel - amount, 0);
            Changed();
        }
    }

    public static void RefillFuel() {
        Data.fuel = MaxFuel;
        Changed();
    }

    public static void SetUnlimitedFuel() {
        Data.unlimitedFuel = true;
        Changed();
    }

    public static void ExtendFuelTank() {
        // Raises the current fuel by the capacity gained: with a base max of 10, an extended max
        // of 15 and 4 fuel, fuel becomes 9. MaxFuel is read before the flag is set, which is why
        // it gives the base max here; a second call adds nothing.
        Data.fuel += GameData.instance.extendedMaxFuel - MaxFuel;
        Data.fuelTankExtension = true;
        Changed();
        FuelTankExtendedEvent.Fire();
    }

    #endregion

    #region Currencies

    public static int GetCurrency(CurrencyType type) {
        // Any type other than Premium reads the standard balance.
        return type == CurrencyType.Premium ? Data.premium : Data.standard;
    }

    public static void AddCurrency(CurrencyType type, int amount) {
        if(type == CurrencyType.Premium) {
            Data.premium += amount;
        } else {
            Data.standard += amount;
        }
        Changed();
    }

    public static bool TrySpendingCurrency(CurrencyType type, int amount) {
        // Refuses, changing nothing, when funds are short; spending the exact balance is allowed
        // and leaves 0.
        if(GetCurrency(type) < amount) {
            return false;
        }
        // Spends by adding the negative amount, so the save and the event come from AddCurrency.
        AddCurrency(type, -amount);
        return true;
    }

    #endregion

    #region Profile

    public static string Name { get { return Data.name; } }

    public static void SetName(string name) {
        Data.name = name;
        Changed();
    }

    public static bool ReceivedRewardForFacebook {
        get { return Data.receivedRewardForFacebook; }
        set {
            Data.receivedRewardForFacebook = value;
            Save();
        }
    }

    #endregion

    #region Cars

    public static List<PlayerCar> Cars { get { return Data.cars; } }

    public static string CurrentCarId {
        get { return Data.currentCarId; }
        set {
            Data.currentCarId = value;
            Changed();
        }
    }

    public static DeliveryManager.Delivery Delivery {
        get { return Data.delivery; }
        set {
            Data.delivery = value;
            Changed();
        }
    }

    #endregion
}
