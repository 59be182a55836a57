/*
 * Holds the menu's art references and hands them out by index. One lazily loaded instance serves
 * the getters for pins, distances, difficulties and currencies, and the static tier and upgrade
 * helpers read the same instance. Character and IAP pictures load as separate prefabs, found by
 * their folder path plus an id.
 */
using UnityEngine;

/// <summary>
/// The menu's shared sprites and pictures, from one Resources prefab; the arrays are indexed by
/// the enum they are read with.
/// </summary>
public class MenuSprites : MonoBehaviour {
    public enum CurrencySpriteType {
        Cash,
        Premium,
        CashColor,
        PremiumColor
    }

    public const string Path = "MenuSprites";
    public const string CharacterPath = "Characters/";
    public const string IAPPath = "IAP/";
    public const int UpgradeLevels = 6;

    private static MenuSprites instance;
    public static MenuSprites Instance {
        get {
            if (instance == null) {
                // Loaded on first access from the Resources path and then kept; if the load finds
                // nothing, instance stays null and the next access tries again.
                instance = Resources.Load<MenuSprites>(Path);
            }
            return instance;
        }
    }

    public Sprite errorSprite;
    public Sprite checkSprite;
    public Sprite crossSprite;
    public Sprite[] pinSprites;
    public Sprite[] distanceSprites;
    public Sprite[] difficultySprites;
    public Sprite[] currencySprites;
    public Sprite[] tierSprites;
    public Sprite[] upgradeSprites;
    /// <summary>
    /// Rich text sprite tags placed in front of amounts, as PriceButton and the purchase success
    /// popup do.
    /// </summary>
    public string cashTextTag = "<sprite name=\"cash\">";
    public string premiumTextTag = "<sprite name=\"premium\">";

    public Sprite GetPinSprite(int variant) {
        return pinSprites[variant];
    }

    public Sprite GetDistanceSprite(RaceDistance distance) {
        return distanceSprites[(int)distance];
    }

    public Sprite GetDifficultySprite(RaceDifficulty difficulty) {
        return difficultySprites[(int)difficulty];
    }

    public Sprite GetCurrencySprite(CurrencySpriteType type) {
        return currencySprites[(int)type];
    }

    public string GetCurrencyTextTag(CurrencyType type) {
        // Any currency type other than Premium gets the cash tag.
        return type == CurrencyType.Premium ? premiumTextTag : cashTextTag;
    }

    public static Sprite GetTierSprite(int tier) {
        // Tiers count from 1, so tier 1 reads index 0. Values below 1 fall to the first sprite and
        // values past the array fall to the last: with 5 sprites, tier 9 gives index 4.
        return Instance.tierSprites[Mathf.Clamp(tier - 1, 0, Instance.tierSprites.Length - 1)];
    }

    public static Sprite GetUpgradeSprite(UpgradeType type, int level) {
        // Upgrade sprites sit in blocks of UpgradeLevels per type, so type 2 at level 3 reads
        // index 2 * 6 + 3 = 15; level must lie from 0 to 5 to stay inside its own type's block.
        return Instance.upgradeSprites[(int)type * UpgradeLevels + level];
    }

    public static GameObject GetBigCharacterGameObject(string picId) {
        return Resources.Load<GameObject>(CharacterPath + picId);
    }

    public static GameObject GetIAPGameObject(string picId) {
        return Resources.Load<GameObject>(IAPPath + picId);
    }
}
