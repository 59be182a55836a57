/*
 * A cost in one currency. A positive premium amount makes premium both the currency and the
 * amount; otherwise the standard amount counts. A price of 100 standard and 5 premium therefore
 * reads as 5 premium.
 */
using System;

[Serializable]
public class Price {
    public int standard;
    public int premium;

    public Price() {
    }

    public Price(int standard, int premium, int realMoney) {
        this.standard = standard;
        this.premium = premium;
    }

    public CurrencyType Currency {
        get { return premium > 0 ? CurrencyType.Premium : CurrencyType.Standard; }
    }

    public int Amount {
        get { return premium > 0 ? premium : standard; }
    }
}
