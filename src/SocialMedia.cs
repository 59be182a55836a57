/*
 * Handles social login. After a successful login the user name is read one frame later, the login
 * reward is paid only the first time, and FBLoggedInEvent fires. CheckAskPopups offers a login
 * through a popup only when the player is not logged in, has not been rewarded and sees no other
 * popup.
 */
using System;
using System.Collections;
using SocialLogin;
using UnityEngine;

public class SocialMedia : MonoSingleton<SocialMedia> {
    public static SocialMedia instance => Instance;

    public static event EventExtensions.EventDelegate FBLoggedInEvent;
    public static bool dailyFreeCarNotifOnce;

    public string fbName;
    public bool isRefreshingFBUserInfo;

    public static void LoginToFb(Action<bool> callback) {
        // The callback gets the result in both cases, after LoggedIn has run on success.
        SocialLoginService.LogIn(success => {
            if(success) {
                instance.LoggedIn();
            }
            if(callback != null) {
                callback(success);
            }
        });
    }

    private void LoggedIn() {
        StartCoroutine(RefreshUserInfo());
        // The flag is set before paying, so the reward is paid at most once; a later login marks
        // the promotion's reward as already owned.
        if(!PlayerData.ReceivedRewardForFacebook) {
            PlayerData.ReceivedRewardForFacebook = true;
            PlayerData.AddCurrency(CurrencyType.Premium, GameData.instance.facebookLoginReward);
        }
        else {
            SocialPromotion.instance.rewardAlreadyOwned = true;
        }
        FBLoggedInEvent.Fire();
    }

    private IEnumerator RefreshUserInfo() {
        isRefreshingFBUserInfo = true;
        // Waits one frame before reading the name, and isRefreshingFBUserInfo stays true
        // meanwhile.
        yield return null;
        fbName = SocialLoginService.UserName;
        isRefreshingFBUserInfo = false;
    }

    public void CheckAskPopups() {
        if(SocialLoginService.IsLoggedIn || PlayerData.ReceivedRewardForFacebook || PopupManager.HasActivePopups()) {
            return;
        }
        Popup popup = PopupManager.GetCleanPopup();
        popup.Init();
        popup.SetLabel("social_login_label");
        popup.SetBody("social_login_ask", GameData.instance.facebookLoginReward.ToString());
        // "No" only closes the popup; "Yes" starts a login with no callback.
        popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_no"),
            new PopupButtonParams(PopupButton.Variant.Green, () => LoginToFb(null), true, "popup_yes"));
    }
}
