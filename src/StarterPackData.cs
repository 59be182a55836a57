/*
 * Serializable description of a purchasable pack: an optional car, up to two currency grants,
 * unlimited fuel, a discount and a duration. StoreManager.Grant uses the Has checks to decide
 * which parts to hand out.
 */
using System;

[Serializable]
public class StarterPackData {
    [Serializable]
    public class CurrencyPack {
        public CurrencyType type;
        public int amount;
        public string picId;
    }

    public string id;
    public string carId;
    public CurrencyPack currency1;
    public CurrencyPack currency2;
    public bool unlimitedFuel;
    public int discountPercent;
    public int durationHours;

    public bool HasCar() {
        return !string.IsNullOrEmpty(carId);
    }

    public bool HasCurrency1() {
        // A missing pack, or an amount of zero or less, counts as no grant.
        return currency1 != null && currency1.amount > 0;
    }

    public bool HasCurrency2() {
        return currency2 != null && currency2.amount > 0;
    }

    public bool HasUnlimitedFuel() {
        return unlimitedFuel;
    }
}
