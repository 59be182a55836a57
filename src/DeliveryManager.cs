/*
 * Create spawns one persistent instance, which every later call needs, so it must run before any
 * delivery starts or is skipped. The due moment is kept as wall-clock ticks in
 * PlayerData.Delivery, while Update compares Time.time against dueTime, which is derived from
 * SecondsLeft at creation, at start and on resume. Complete applies the car or upgrade, clears the
 * delivery and fires ChangedEvent, which listeners such as the Customize pane use to refresh.
 */
using System;
using MIVEFEN.Localization;
using UnityEngine;

/// <summary>
/// The one pending delivery of a bought car or upgrade: saved with the player's data, completed in the menu once
/// its time is up or it is skipped, and announced by a notification while the game is paused. A purchase is
/// offered only while no delivery runs.
/// </summary>
public class DeliveryManager : MonoBehaviour {
    [Serializable]
    public class Delivery {
        /// <summary>
        /// Car or upgrade; the upgrade fields matter only for upgrades.
        /// </summary>
        public DeliveryWindow.ItemType type;
        public string carId;
        public UpgradeType upgradeType;
        public int upgradeLevel;
        /// <summary>
        /// DateTime.Now ticks (local clock) of the due moment, kept in PlayerData so a delivery
        /// outlasts a restart.
        /// </summary>
        public long endTicks;
    }

    private static DeliveryManager instance;

    public static event EventExtensions.EventDelegate ChangedEvent;

    /// <summary>
    /// Time.time at which Update completes the delivery; it is recomputed from endTicks on resume
    /// so it follows the wall-clock end.
    /// </summary>
    private float dueTime;

    public static void Create() {
        // A delivery already present in the player's data gets its due time at once.
        instance = CreationHelper.SpawnScriptInstance<DeliveryManager>(PersistentAnchor.Get());
        instance.RefreshDueTime();
    }

    public static bool IsRunning { get { return PlayerData.Delivery != null; } }

    public static int SecondsLeft {
        // Rounds up and clamps at zero: 4.2 s left shows 5, and an overdue delivery shows 0.
        get { return IsRunning ? Mathf.Max(0, (int)Math.Ceiling((new DateTime(PlayerData.Delivery.endTicks) - DateTime.Now).TotalSeconds)) : 0; }
    }

    public static int SkipPrice {
        get {
            GameData.DeliveryData data = GameData.instance.delivery;
            // With no delivery running this gives the car skip price.
            return IsRunning && PlayerData.Delivery.type == DeliveryWindow.ItemType.Upgrade ? data.upgradeSkipPrice : data.carSkipPrice;
        }
    }

    public static void StartCarDelivery(string carId) {
        DeliveryWindow.instance.SetForCar(CarManager.Instance.GetCar(carId));
        StartDelivery(new Delivery { type = DeliveryWindow.ItemType.Car, carId = carId }, GameData.instance.delivery.carSeconds);
    }

    public static void StartUpgradeDelivery(string carId, UpgradeType type, int level) {
        DeliveryWindow.instance.SetSprite(MenuSprites.GetUpgradeSprite(type, level));
        StartDelivery(new Delivery { type = DeliveryWindow.ItemType.Upgrade, carId = carId, upgradeType = type, upgradeLevel = level }, GameData.instance.delivery.upgradeSeconds);
    }

    private static void StartDelivery(Delivery delivery, int seconds) {
        // Example: 3600 seconds puts endTicks an hour past now, and RefreshDueTime then sets
        // dueTime to Time.time + 3600.
        delivery.endTicks = DateTime.Now.AddSeconds(seconds).Ticks;
        PlayerData.Delivery = delivery;
        instance.RefreshDueTime();
        DeliveryWindow.instance.Show();
        // Runs after PlayerData.Delivery is set, so SkipPrice already reads the new delivery's
        // type.
        DeliveryWindow.instance.SetDeliveryConfirmation(seconds, SkipPrice, Skip);
        ChangedEvent.Fire();
    }

    /// <summary>
    /// Pays the skip price in premium currency (or offers the insufficient funds popup) and skips the delivery.
    /// </summary>
    public static void PayAndSkip() {
        // Skip runs only when TrySpendingCurrency reports success.
        if (PlayerData.TrySpendingCurrency(CurrencyType.Premium, SkipPrice)) {
            Skip();
        } else {
            PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium, null);
        }
    }

    /// <summary>
    /// The delivery completes at the next frame: the window hides itself after calling its skip action.
    /// </summary>
    private static void Skip() {
        // Setting endTicks to now keeps the saved end consistent if the app closes before Update
        // runs; dueTime 0 is already passed for any Time.time.
        PlayerData.Delivery.endTicks = DateTime.Now.Ticks;
        PlayerData.Save();
        instance.dueTime = 0;
    }

    private void RefreshDueTime() {
        dueTime = Time.time + SecondsLeft;
    }

    private void Update() {
        // Waits while no DeliveryWindow exists, so a due delivery completes once the window is
        // back.
        if (IsRunning && Time.time >= dueTime && DeliveryWindow.instance) {
            Complete();
        }
    }

    private static void Complete() {
        Delivery delivery = PlayerData.Delivery;
        DeliveryWindow window = DeliveryWindow.instance;
        if (delivery.type == DeliveryWindow.ItemType.Car) {
            CarManager.Instance.AddPlayerCar(delivery.carId);
            window.SetForCar(CarManager.Instance.GetCar(delivery.carId));
            window.SetDeliveredCar(delivery.carId);
        } else {
            PlayerCar car = PlayerData.Cars.Find(c => c.carId == delivery.carId);
            CarUpgradeStatus status = car.upgradeStatuses[delivery.upgradeType];
            // Max keeps a higher stage already unlocked: delivering stage 2 over an unlocked 3
            // leaves 3.
            status.UnlockedLevel = Mathf.Max(status.UnlockedLevel, delivery.upgradeLevel);
            // When suppressAutomaticFitting is set, the new stage is only unlocked, not fitted.
            if (!CarManager.Instance.suppressAutomaticFitting) {
                car.SetUsedUpgradeStage(delivery.upgradeType, delivery.upgradeLevel);
            }
            if (MenuControl.instance.quickUpgradesWindow.IsActive())
                MenuControl.instance.quickUpgradesWindow.Refresh();
            window.SetSprite(MenuSprites.GetUpgradeSprite(delivery.upgradeType, delivery.upgradeLevel));
            window.SetDeliveredUpgrade(delivery.carId, delivery.upgradeType, delivery.upgradeLevel);
        }
        // Cleared before the window shows and listeners run, so IsRunning is false for them and
        // purchases are offered again.
        PlayerData.Delivery = null;
        window.Show();
        ChangedEvent.Fire();
    }

    private void OnApplicationPause(bool pause) {
        // Pause events that Global suppresses are ignored entirely.
        if (Global.PauseEventSuppressed())
            return;
        if (pause) {
            // Going to the background schedules the notification; coming back recomputes dueTime
            // from the wall-clock end.
            SetNotif();
        } else {
            RefreshDueTime();
        }
    }

    private void OnApplicationQuit() {
        SetNotif();
    }

    private void SetNotif() {
        if (IsRunning) {
            Delivery delivery = PlayerData.Delivery;
            bool car = delivery.type == DeliveryWindow.ItemType.Car;
            // The id joins the kind with the car id, so a car and an upgrade delivery for one car
            // get different ids; the text is localized.
            Notifications.Instance.CreateNotification((car ? "carnotif" : "upgnotif") + delivery.carId, new DateTime(delivery.endTicks), LocalizationManager.GetText(car ? "notif_car_delivered" : "notif_upgrade_delivered"), string.Empty);
        }
    }
}
