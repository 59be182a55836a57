/*
 * Single-instance popup for item deliveries with two modes. The confirmation mode shows the wait
 * time and a premium-currency skip price; the delivered mode links to the item. Callers pick the
 * picture with SetSprite, SetGameObject or SetForCar, then call a mode setter; each of these sets
 * shownItemType, which WaitAction and ShowMeAction branch on. The confirmation schedules its own
 * Hide after the delivery time, and Hide cancels that pending call. The static instance is set by
 * Init and cleared on destroy.
 */
using System;
using System.Collections.Generic;
using MIVEFEN.Localization;
using TMPro;
using UnityEngine;

public class DeliveryWindow : Window, IEscapeBackable {
    /// <summary>
    /// Set by Init and cleared in OnDestroy, so it is null until Init runs.
    /// </summary>
    public static DeliveryWindow instance;

    public GameObject confirmationGroup;
    public TMLocalizedLabel descriptionDisplay;
    public TextMeshPro skipPriceDisplay;
    private int skipPrice;
    private Action skipAction;

    public GameObject deliveredGroup;

    public SpriteRenderer pic;

    //destination properties
    private string carId;
    private UpgradeType upgradeType;
    private int upgradeLevel;
    private ItemType shownItemType;

    public GameObject carPic;
    private CarData carData;

    public enum Mode { Delivered, DeliveryConfirmation }
    public enum ItemType { Car, Upgrade }

    public void Init() {
        instance = this;
    }

    public void SetDeliveryConfirmation(int deliverySeconds, int skipPrice, Action skipAction) {
        deliveredGroup.SetActive(false);
        confirmationGroup.SetActive(true);

        descriptionDisplay.Refresh(descriptionDisplay.localizationId, FormatHelper.FormatSeconds(deliverySeconds));
        // The "n0" format groups thousands and shows no decimals.
        skipPriceDisplay.text = skipPrice.ToString("n0", FormatHelper.numberFormatter);
        this.skipPrice = skipPrice;
        this.skipAction = skipAction;
        // Closes the window automatically once the delivery time has elapsed; Hide cancels this if
        // the window is closed first.
        this.Reinvoke(Hide, deliverySeconds);
    }

    public void SetSprite(Sprite sprite) {
        pic.sprite = sprite;
        pic.gameObject.SetActive(true);
        carPic.SetActive(false);
        shownItemType = ItemType.Upgrade;
    }

    public void SetGameObject(GameObject go) {
        // Destroy any existing GameObj
        foreach(Transform t in pic.transform.GetComponentsInChildren<Transform>(true)) {
            if (t != pic.transform) {
                Destroy(t.gameObject);
            }
        }

        // Reparenting the object, then zeroing its local position and resetting its scale, centres
        // it on the picture slot.
        go.transform.parent = pic.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        pic.gameObject.SetActive(true);
        carPic.SetActive(false);
        shownItemType = ItemType.Upgrade;
    }

    public void SetForCar(CarData car) {
        pic.gameObject.SetActive(false);
        carPic.SetActive(true);
        shownItemType = ItemType.Car;
        carData = car;
    }

    public void SetDeliveredCar(string carId) {
        confirmationGroup.SetActive(false);
        deliveredGroup.SetActive(true);
        this.carId = carId;
        shownItemType = ItemType.Car;
        pic.sprite = MenuSprites.Instance.errorSprite;
    }

    public void SetDeliveredUpgrade(string carId, UpgradeType upgradeType, int upgradeLevel) {
        confirmationGroup.SetActive(false);
        deliveredGroup.SetActive(true);
        this.carId = carId;
        this.upgradeType = upgradeType;
        this.upgradeLevel = upgradeLevel;
        shownItemType = ItemType.Upgrade;
        // ShowMeAction later uses the stored car id, type and level to open the matching upgrade.
        pic.sprite = MenuSprites.GetUpgradeSprite(upgradeType, upgradeLevel);
    }

    public override void SetActive(bool active) {
        base.SetActive(active);
        if (active)
            EscapeButtonHandler.Register(this);
        else
            EscapeButtonHandler.Deregister(this);
    }

    public override void Hide() {
        base.Hide();
        this.CancelInvoke(Hide);
    }       

    #region UI Events

    public void EscapeButtonAction() {
        Hide();
    }

    public void WaitAction() {
        Hide();
        if (shownItemType == ItemType.Upgrade) {
            if (Notifications.CanAskForNotifs(Notifications.Place.Upgrade))
                MenuControl.instance.notifPromptWindow.ShowFor(Notifications.Place.Upgrade);
        } else if (shownItemType == ItemType.Car) {
            if (Notifications.CanAskForNotifs(Notifications.Place.Car))
                MenuControl.instance.notifPromptWindow.ShowFor(Notifications.Place.Car);
            // Needs carData from SetForCar; for example, tier 2 gives the event name
            // tier2_wait_start.
            Analytics.AddPendingEvent("tier" + carData.tier + "_wait_start", new Dictionary<string, object>() { { "start", 1 } });
        }
    }

    public void SkipAction() {
        // On success the skip callback runs before the window hides. On failure the
        // insufficient-funds popup gets Hide as its callback, and the window also hides at once.
        if(PlayerData.TrySpendingCurrency(CurrencyType.Premium, skipPrice)) {
            if(skipAction != null)
                skipAction();
            Hide();
        } else {
            PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium, Hide);
            Hide();
        }
    }

    public void ShowMeAction() {
        // A car delivery switches the current car and opens the Customize pane; anything else
        // opens the upgrades view at the stored type and level.
        if (shownItemType == ItemType.Car) {
            CarManager.Instance.CurrentPlayerCarId = carId;
            MenuControl.instance.ShowPane(PaneType.Customize);
        } else {
            MenuControl.instance.ShowUpgrades(carId, upgradeType, upgradeLevel);
        }
        Hide();
    }

    #endregion

    private void OnDestroy() {
        instance = null;
    }
}
