#define SET_TEMP_FOR_TESTING
using MIVEFEN.Localization;
using UnityEngine;
using System;
using System.Collections.Generic;

public class StarterPackWindow : Window, IEscapeBackable {
    [Serializable]
    public class CurrencyGroup {
        public GameObject group;
        public GameObject pic;
        public TMProFontLabel display;
        [SerializeField] private GameObject spawnedPic;

        public void Set(StarterPackData.CurrencyPack currencyPack) {
            if(currencyPack != null) {
				display.SetLabelText(MenuSprites.Instance.GetCurrencyTextTag(currencyPack.type) + " " +  currencyPack.amount.ToString("n0", FormatHelper.numberFormatter)); 

                if(spawnedPic) {
                    Destroy(spawnedPic);
                }
                spawnedPic = Instantiate(MenuSprites.GetIAPGameObject(currencyPack.picId));
                spawnedPic.transform.parent = pic.transform;
                spawnedPic.transform.localPosition = Vector3.zero;
                spawnedPic.transform.localScale = Vector3.one * 0.6f;
            }
        }
    }

    public TextMesh timeDisplay;
    public CurrencyGroup currencyGroup1;
    public CurrencyGroup currencyGroup2;
    public GameObject unlimitedFuelPack;
    public GameObject carPack;
    public SpriteRenderer carTierDisplay;
    public TextMesh carNameDisplay;
    public TextMesh carOverallDisplay;
    public TextMesh totalWorthDisplay;
    public TMPro.TextMeshPro priceDisplay;
    public TextMesh discountDisplay;

    private StarterPackData currentPack;
    public StarterPackCountdownDisplay countdown;

    public GameObject mainButton;

    #region Slots
    [Header("Slots")]
    [SerializeField] private Transform[] carFocusSlots = null;
    [SerializeField] private Transform[] noCarSlots = null;
    [SerializeField] private Transform[] noCarSlots3 = null;
    private Transform[] currentSlots;

    private int slotIndex;
    #endregion

    #region Car preview
    [Header("Preview")]
    [SerializeField] private GameObject previewGenerator = null;
    [SerializeField] private Transform previewGeneratorCarSlot = null;
    private string spawnedModelId = null;
    #endregion

    public void ShowForCurrent() {
        SetupForCurrent();
        Show();
    }

    public void SetupForCurrent() {
        SetupFor(PromotionManager.Instance.currentStarterPackId);
    }

    public void SetupFor(string packId) {
        var data = GameData.instance.shopData;
        StarterPackData findPack = Array.Find(data.starterPacks, (StarterPackData sp) => { return sp.id == packId; });
        if(findPack != null) {
            SetupFor(findPack);
        }
    }

    public void SetupFor(StarterPackData packData) {
        currentPack = packData;
        if(packData.HasCar()) {
            currentSlots = carFocusSlots;
            carPack.SetActive(true);
            CarData carData = CarManager.Instance.GetCar(packData.carId);
            if(carData != null) {
                carTierDisplay.sprite = MenuSprites.GetTierSprite(carData.tier);
                carNameDisplay.text = carData.displayName;
                carOverallDisplay.text = carData.ratingBase.ToString();
                SpawnCar(carData);
            }
        }
        else {
            int count = 0;
            if(packData.HasCurrency1()) {
                count++;
            }
            if(packData.HasCurrency2()) {
                count++;
            }
            if(packData.HasUnlimitedFuel()) {
                count++;
            }
            currentSlots = (count <= 2 ? noCarSlots : noCarSlots3);

            carPack.SetActive(false);
            ClearCar();
        }

        slotIndex = 0;

        if(packData.HasCurrency1()) {
            currencyGroup1.group.SetActive(true);
            currencyGroup1.group.transform.position = currentSlots[slotIndex].transform.position;
            currencyGroup1.group.transform.localScale = currentSlots[slotIndex].transform.localScale;
            currencyGroup1.Set(packData.currency1);
            slotIndex++;
        }
        else {
            currencyGroup1.group.SetActive(false);
        }

        if(packData.HasCurrency2()) {
            currencyGroup2.group.SetActive(true);
            currencyGroup2.group.transform.position = currentSlots[slotIndex].transform.position;
            currencyGroup2.group.transform.localScale = currentSlots[slotIndex].transform.localScale;
            currencyGroup2.Set(packData.currency2);
            slotIndex++;
        }
        else {
            currencyGroup2.group.SetActive(false);
        }

        if(packData.HasUnlimitedFuel()) {
            unlimitedFuelPack.SetActive(true);
            unlimitedFuelPack.transform.position = currentSlots[slotIndex].transform.position;
            unlimitedFuelPack.transform.localScale = currentSlots[slotIndex].transform.localScale;
            slotIndex++;
        }
        else {
            unlimitedFuelPack.SetActive(false);
        }

        //check store and set texts
        if(!MonoSingleton<StoreManager>.Instance.IsInitialized()) {
            StoreManager.Initd -= StoreInitialized;
            StoreManager.Initd += StoreInitialized;
        }

        RefreshIAPPrices();
        countdown.RefreshTime();
    }

    private void StoreInitialized() {
        RefreshIAPPrices();
        StoreManager.Initd -= StoreInitialized;
    }

    private void RefreshIAPPrices() {
        var undiscountedPrice = MonoSingleton<StoreManager>.Instance.GetPriceFor(currentPack.id);
        totalWorthDisplay.text = ((float)undiscountedPrice / (1f - currentPack.discountPercent / 100f)).ToString("f2") + MonoSingleton<StoreManager>.Instance.GetCurrencyCodeFor(currentPack.id);
        priceDisplay.text = MonoSingleton<StoreManager>.Instance.GetPriceStringFor(currentPack.id);

#if SET_TEMP_FOR_TESTING
        discountDisplay.text = "-" + currentPack.discountPercent + "%";
#endif
    }

    private void ItemPurchased(string id, int arg) {
        if(id == currentPack.id) {
            PromotionManager.Instance.ClearStarterPack();

            if(currentPack.HasCar()) {
                CarManager.Instance.CurrentPlayerCarId = currentPack.carId;
                MenuControl.instance.ShowPane(PaneType.Garage, true);
            }
        }
        Hide();
    }

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
        StoreManager.ItemPurchasedEvent += ItemPurchased;

        if(GameSessionInfo.IsFirst()) {
            Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
            analyticsParams.Add("tierpack_popup", 1);
            Analytics.AddPendingEvent("1st_session_end", analyticsParams);
        }

        this.previewGenerator.SetActive(true);
    }

    public override void Hide() {
        GameSessionInfo.manuallyEnteredIntoStarter = false;

        if(!PromotionManager.Instance.HasStarterPackActive() || PromotionManager.Instance.SecondsUntilCurrentPackEnd > 0) {
            base.Hide();
            EscapeButtonHandler.Deregister(this);
            StoreManager.ItemPurchasedEvent -= ItemPurchased;
            mainButton.SetActive(PromotionManager.Instance.HasStarterPackActive());
            this.previewGenerator.SetActive(false);
        }
        else {
            var popup = PopupManager.GetCleanCharPopup();
            popup.Init();
            popup.SetBody("starter_pack_exit_prompt");
            popup.SetPic("seller");
            popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, delegate () {
                PromotionManager.Instance.ClearStarterPack();
                Hide();
            }, true, "popup_yes"), new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_no"));
        }
        StoreManager.Initd -= StoreInitialized;
    }

    private void SpawnCar(CarData carData) {
        if(string.IsNullOrEmpty(carData.modelId)) {
            return;
        }

        if(carData.modelId == spawnedModelId) {
            return;
        }

        ClearCar();
        CarModel model = CarModel.Spawn(carData.modelId);
        model.SetForMenu();
        model.transform.parent = previewGeneratorCarSlot;
        model.transform.ResetLocal();
        spawnedModelId = carData.modelId;

        if(carData.HasPartGroups()) {
            model.SetExtraPartGroup(carData.GetDefaultPartGroupId());
        }
    }

    private void ClearCar() {
        spawnedModelId = null;
        if(previewGeneratorCarSlot.childCount > 0) {
            previewGeneratorCarSlot.DestroyAllChildren();
        }
    }

    public void EscapeButtonAction() {
        Hide();
    }

    public void BuyAction() {
        if(Device.IsConnected()) {
            MonoSingleton<StoreManager>.Instance.PurchaseItem(currentPack.id);
        }
        else {
            PopupManager.CreateNoNetPopup();
        }
    }

    public void HideAction() {
        Hide();
    }

    private string GetTag() {
        return "[StarterPackWindow] ";
    }

    private void OnDestroy() {
        StoreManager.Initd -= StoreInitialized;
    }
}
