/// <summary>
/// The two currencies: Standard buys upgrade stages and Premium pays delivery skips.
/// </summary>
public enum CurrencyType {
    Standard,
    Premium
}
