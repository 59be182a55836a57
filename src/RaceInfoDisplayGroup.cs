/*
 * Fills a race's info row: distance icon, difficulty icon and label, and cash and premium rewards.
 * The row is laid out by whether a premium reward exists. The one-argument SetInfo works out a
 * difficulty for the player's current car and passes it to the two-argument SetInfo. Both call
 * Init first, so the aspect scaling of the premium layout positions is applied only once.
 */
using UnityEngine;
using MIVEFEN.Localization;

public class RaceInfoDisplayGroup : MonoBehaviour {

    public SpriteRenderer distancePic;
	public SpriteRenderer difficultyPic;
    public TMLocalizedLabel difficultyDisplay;
    public TextMesh cashRewardDisplay;
    public TextMesh premiumRewardDisplay;

    public GameObject distanceGroup;
    public GameObject difficultyGroup;
    public GameObject cashRewardGroup;
    public GameObject premiumRewardGroup;

    /// <summary>
    /// Guards the one-time scaling in Init; each further pass would multiply the positions again.
    /// </summary>
    private bool initialized = false;
    public float withPremiumStartX = -117.8083f;
    public float withPremiumEndX = 115.037f;
    public float withoutPremiumStartX = -117.8083f;
    public float withoutPremiumEndX = 115.037f;


    void Init() {
        if (!initialized) {
            // At 4:3 the factor is 1. At 16:9, (1.778 / 1.333 + 1) / 2 ≈ 1.167, which moves
            // withPremiumStartX from about -117.8 to about -137.4. The without-premium positions
            // are never scaled.
            float aspectFactor = (Device.ScreenAspectRaw / (4f / 3f) + 1) / 2f;

            
            withPremiumStartX *= aspectFactor;
            withPremiumEndX *= aspectFactor;

            initialized = true;
        }
    }

    public void SetInfo(RaceData race) {
        Init();
	    // Stays Easy when the player has no cars. Daily races are set to Challenging, and other
	    // races compare their target time with the current car's simulated time.
	    RaceDifficulty relativeDifficulty = RaceDifficulty.Easy;

        if (CarManager.Instance.PlayerHasAnyCars()) 
        {
            // all daily races are challenging
            if (race.Variant == RaceVariant.Daily)
            {
                relativeDifficulty = RaceDifficulty.Challenging;
            }
            else // calculate from sim time
            {
                relativeDifficulty = RaceManager.Instance.CalcRelativeDifficultyByTime(race.Tier, race.targetTime, CarManager.Instance.CurrentPlayerCar.GetParams().GetSimTime());
            }
        }

	    SetInfo(race, relativeDifficulty);
    }

    public void SetInfo(RaceData race, RaceDifficulty relativeDifficulty) {

        Init();
        distancePic.sprite = MenuSprites.Instance.GetDistanceSprite(race.distance);
        difficultyPic.sprite = MenuSprites.Instance.GetDifficultySprite(relativeDifficulty);
        difficultyDisplay.Refresh(GetDifficultyId(relativeDifficulty));

        Reward reward = race.winReward;
        // "n0" gives no decimals and group separators taken from FormatHelper.numberFormatter.
        cashRewardDisplay.text = reward.Cash.ToString("n0",FormatHelper.numberFormatter);
        premiumRewardDisplay.text = reward.PremiumCurrency.ToString("n0", FormatHelper.numberFormatter);

        cashRewardGroup.SetActive(reward.Cash > 0);
        premiumRewardGroup.SetActive(reward.PremiumCurrency > 0);

        DistributeGroups(reward.PremiumCurrency > 0);
    }

    private string GetDifficultyId(RaceDifficulty raceDifficulty)
    {
        switch (raceDifficulty)
        {
            case RaceDifficulty.Easy:
                return "difficulty_easy";
            case RaceDifficulty.Challenging:
                return "difficulty_medium";
            case RaceDifficulty.Difficult:
                return "difficulty_hard";
            case RaceDifficulty.Impossible:
                return "difficulty_impossible";
            default:
                return "difficulty_easy";
        }
    }

    /// <summary>
    /// With a premium reward, the distance group is hidden and cash and premium fill the two slots;
    /// without one, the distance group takes the end slot.
    /// </summary>
    void DistributeGroups(bool hasPremiumReward) {
        if (hasPremiumReward) {
            premiumRewardGroup.SetActive(true);
            distanceGroup.SetActive(false);
            cashRewardGroup.transform.SetLocalPositionX(withPremiumStartX);
            premiumRewardGroup.transform.SetLocalPositionX(withPremiumEndX);
        }
        else {
            premiumRewardGroup.SetActive(false);
            distanceGroup.SetActive(true);
            cashRewardGroup.transform.SetLocalPositionX(withoutPremiumStartX);
            distanceGroup.transform.SetLocalPositionX(withoutPremiumEndX);
        }
    }

}
