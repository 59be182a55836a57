/*
 * Shows a price as its currency's sprite tag followed by the amount, grouped with the shared
 * number formatter.
 */
using MIVEFEN.Localization;
using UnityEngine;

public class PriceButton : MonoBehaviour {
    public TMProFontLabel display;
    public Price price;

    public void Set(Price price) {
        this.price = price;
        display.SetLabelText(MenuSprites.Instance.GetCurrencyTextTag(price.Currency) + " " + price.Amount.ToString("n0", FormatHelper.numberFormatter));
    }
}
