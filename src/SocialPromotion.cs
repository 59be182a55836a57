/// <summary>
/// Holds one lazily created instance with two flags for the social reward. The first flag controls
/// whether the indicator shows: IndicatorState sets it, and Init only turns it off once PlayerData
/// records the Facebook reward. The second flag marks a pending "reward already owned" popup, which
/// CreateRewardAlreadyOwnedPopup shows once and then clears.
/// </summary>
public class SocialPromotion {
    private static SocialPromotion _instance;
    public static SocialPromotion instance {
        get {
            if(_instance == null) {
                _instance = new SocialPromotion();
            }
            return _instance;
        }
    }

    public bool rewardAlreadyOwned;
    public bool indicatorOn = true;

    public void Init() {
        if(PlayerData.ReceivedRewardForFacebook) {
            indicatorOn = false;
        }
    }

    public void IndicatorState(bool on) {
        indicatorOn = on;
    }

    public void CreateRewardAlreadyOwnedPopup() {
        if(!rewardAlreadyOwned) {
            return;
        }
        rewardAlreadyOwned = false;
        Popup popup = PopupManager.GetCleanPopup();
        popup.Init();
        popup.HideLabel();
        popup.SetBody("social_reward_owned");
        popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok"));
    }
}
