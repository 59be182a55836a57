/*
 * Wraps BillingStore for the shop. Awake starts store initialisation, and only a successful
 * callback marks the manager initialised and fires Initd. Price queries fall back to 0 or an empty
 * string when the store has no product for the id. PurchaseItem suppresses pause events while the
 * platform purchase runs, and PurchaseFinished lifts that whatever the outcome. On success it
 * grants the goods, counts the purchase and raises ItemPurchasedEvent with a quantity of one.
 */
using System;
using Billing;

public class StoreManager : MonoSingleton<StoreManager> {
    public const string FuelTankExtensionId = "ext_fuel";

    public static event EventExtensions.EventDelegate Initd;
    public static event Action<string, int> ItemPurchasedEvent;

    private bool initialized;

    private void Awake() {
        BillingStore.Initialize(StoreInitialized);
    }

    private void StoreInitialized(bool success) {
        initialized = success;
        if(success) {
            Initd.Fire();
        }
    }

    public bool IsInitialized() {
        return initialized;
    }

    public decimal GetPriceFor(string id) {
        BillingProduct product = BillingStore.GetProduct(id);
        return product == null ? 0 : product.price;
    }

    public string GetCurrencyCodeFor(string id) {
        BillingProduct product = BillingStore.GetProduct(id);
        return product == null ? string.Empty : product.currencyCode;
    }

    public string GetPriceStringFor(string id) {
        BillingProduct product = BillingStore.GetProduct(id);
        return product == null ? string.Empty : product.priceString;
    }

    public void PurchaseItem(string id) {
        Global.suppressPauseEvents = true;
        BillingStore.Purchase(id, PurchaseFinished);
    }

    private void PurchaseFinished(string id, bool success) {
        Global.suppressPauseEvents = false;
        if(!success) {
            return;
        }
        Grant(id);
        GameSessionInfo.iapsBought++;
        if(ItemPurchasedEvent != null) {
            ItemPurchasedEvent(id, 1);
        }
    }

    private void Grant(string id) {
        // The fuel tank extension is not a starter pack, so it is handled first and returns.
        if(id == FuelTankExtensionId) {
            PlayerData.ExtendFuelTank();
            return;
        }
        // Any other id is looked up among the shop's starter packs. An id that matches none grants
        // nothing, yet PurchaseFinished still counts it and raises the event.
        StarterPackData pack = Array.Find(GameData.instance.shopData.starterPacks, sp => sp.id == id);
        if(pack == null) {
            return;
        }
        if(pack.HasCurrency1()) {
            PlayerData.AddCurrency(pack.currency1.type, pack.currency1.amount);
        }
        if(pack.HasCurrency2()) {
            PlayerData.AddCurrency(pack.currency2.type, pack.currency2.amount);
        }
        if(pack.HasUnlimitedFuel()) {
            PlayerData.SetUnlimitedFuel();
        }
        if(pack.HasCar()) {
            CarManager.Instance.AddPlayerCar(pack.carId);
        }
    }
}
