using System;
using UnityEngine;

/// <summary>
/// The Customize pane: the showcase in customize mode with the current car, pickers for its paint and
/// decal colour and lists of its decals and part groups, each pick shown and saved on the player's
/// car, and a row per upgrade type that buys the next stage.
/// </summary>
public class CustomizePane : MonoBehaviour {
    const string ShowcaseHolder = "customize";

    public CarShowcase showcase;
    public ColorPicker colorPicker;
    public ColorPicker decalColorPicker;
    public CompactList decalList;
    public CompactList partGroupList;
    public CustomizeUpgradeItem[] upgradeItems;

    private PlayerCar car;

    void Awake() {
        colorPicker.Init();
        decalColorPicker.Init();
        colorPicker.scrollList.SetSelectionCallback(ColorPicked);
        decalColorPicker.scrollList.SetSelectionCallback(DecalColorPicked);
        decalList.SetItemPressedAction(DecalPicked);
        partGroupList.SetItemPressedAction(PartGroupPicked);
        for (int i = 0; i < upgradeItems.Length; i++)
            upgradeItems[i].Setup(this, (UpgradeType)i);
    }

    void OnEnable() {
        Show();
        DeliveryManager.ChangedEvent += RefreshUpgrades;
    }

    void OnDisable() {
        DeliveryManager.ChangedEvent -= RefreshUpgrades;
        if (showcase)
            showcase.SetActive(ShowcaseHolder, false);
    }

    /// <summary>
    /// Follows a change of the current car while the pane is open.
    /// </summary>
    void Update() {
        if (CarManager.Instance.CurrentPlayerCar != car)
            Show();
    }

    void Show() {
        car = CarManager.Instance.CurrentPlayerCar;
        CarData data = car.Data;
        showcase.SetActive(ShowcaseHolder, true);
        showcase.SetForCustomize();
        showcase.ShowCurrentPlayerCar();
        showcase.SetCurrentCarPartGroupId(car.carId, car.GetCurrentPartGroupId());

        colorPicker.LoadColors(Array.ConvertAll(data.colors, c => c.bodyColor), car.currentColorId);
        Color[] decalColors = new Color[CarManager.Instance.data.decalColors.Length];
        for (int i = 0; i < decalColors.Length; i++)
            decalColors[i] = CarManager.Instance.GetDecalColor(i);
        decalColorPicker.LoadColors(decalColors, car.currentDecalColorId);
        decalList.Create(Array.ConvertAll(data.decals, d => d.decalId));
        decalList.SetItemActive(car.GetCurrentDecalId());
        partGroupList.Create(Array.ConvertAll(data.partGroups, g => g.id));
        partGroupList.SetItemActive(car.GetCurrentPartGroupId());
        RefreshUpgrades();
    }

    void RefreshUpgrades() {
        foreach (CustomizeUpgradeItem item in upgradeItems)
            item.Refresh(car.upgradeStatuses[item.type]);
    }

    void ColorPicked(int index) {
        car.currentColorId = index;
        PlayerData.Save();
        // The garage material replaces the paint, decal included, so the decal goes on again.
        showcase.SetCurrentCarColorId(index);
        showcase.SetCurrentCarDecal(car.GetCurrentDecalId());
    }

    void DecalColorPicked(int index) {
        car.currentDecalColorId = index;
        PlayerData.Save();
        showcase.SetCurrentCarDecalColorId(index);
    }

    void DecalPicked(string decalId) {
        car.currentDecalIndex = Array.FindIndex(car.Data.decals, d => d.decalId == decalId);
        PlayerData.Save();
        showcase.SetCurrentCarDecal(decalId);
        decalList.SetItemActive(decalId);
    }

    void PartGroupPicked(string partGroupId) {
        car.currentPartGroupId = partGroupId;
        PlayerData.Save();
        showcase.SetCurrentCarPartGroupId(car.carId, partGroupId);
        partGroupList.SetItemActive(partGroupId);
    }

    /// <summary>
    /// Spends the next stage's cash price and starts its delivery; too little cash opens the
    /// insufficient-funds popup. Rows offer it only while no delivery runs.
    /// </summary>
    public void BuyUpgrade(UpgradeType type) {
        int level = car.upgradeStatuses[type].UnlockedLevel + 1;
        if (!PlayerData.TrySpendingCurrency(CurrencyType.Standard, CarManager.Instance.data.upgradePrices[level])) {
            PopupManager.CreateInsufficientFundsPopup(CurrencyType.Standard, null);
            return;
        }
        DeliveryManager.StartUpgradeDelivery(car.carId, type, level);
    }
}
