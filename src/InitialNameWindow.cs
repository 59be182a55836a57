/*
 * First-run name prompt. The field starts with a localized placeholder, or with the game-services
 * player name when the player is already signed in. Tapping the field clears the placeholder once
 * and opens the on-screen keyboard. Game-services and Facebook logins can each fill the field as
 * their events arrive, and a Facebook name takes priority over a later game-services one. Confirm
 * and Skip both complete the NameChosen tutorial event and store a name, falling back to "Player".
 */
using System.Collections;
using MIVEFEN.Localization;
using UnityEngine;

public class InitialNameWindow : Window, IEscapeBackable {
    public OnScreenKeyboardField nameField;

    string initialName;
    bool cleared;

    public GameObject gPlusButton;
    [SerializeField]
    TMProLocalizedLabel gpgsButtonLabel;
    [SerializeField]
    SpriteRenderer gpgsUnderlay;
    [SerializeField]
    Material basicUnderlayMaterial;
    [SerializeField]
    Material grayUnderlayMaterial;

    public GameObject fbButton;

    string gameServiceName;
    bool fbNameIsSet;
    [SerializeField]
    TMProLocalizedLabel fbLoginBonusLabel;

    /// <summary>
    /// Login events are subscribed only while the window is enabled, so their callbacks never reach
    /// a disabled window.
    /// </summary>
    private void OnEnable() {
        SocialMedia.FBLoggedInEvent += FBLoginSuccess;
        GameServices.PlayerAuthdEvent += PlayerAuthenticated;
        GameServices.PlayerAuthFailedEvent += PlayerAuthFailed;
    }

    private void OnDisable() {
        SocialMedia.FBLoggedInEvent -= FBLoginSuccess;
        GameServices.PlayerAuthdEvent -= PlayerAuthenticated;
        GameServices.PlayerAuthFailedEvent -= PlayerAuthFailed;
    }

    private void Start() {
        initialName = LocalizationManager.GetText("player_tap_here_new");
        nameField.SetText(initialName);
        nameField.AddDoneCallback(NameConfirmed);

        if (GameServices.IsPlayerAuthenticated()) {
            gameServiceName = GameServices.GetPlayerName();

            if (!string.IsNullOrEmpty(gameServiceName)) {
                nameField.SetText(gameServiceName);
            }
        }


        // The bonus text appears only until the Facebook reward has been received.
        if (!PlayerData.ReceivedRewardForFacebook) {
            fbLoginBonusLabel.SetLabelText("+ [gold] " + GameData.instance.facebookLoginReward);
        } else {
            fbLoginBonusLabel.SetLabelText(string.Empty);
        }

        // The button stays active only while the player is not signed in to game services.
        RefreshGPGSButton(!GameServices.IsPlayerAuthenticated());
    }

    private void OnDestroy() {
        nameField.RemoveDoneCallback(NameConfirmed);
    }

    private void NameConfirmed() {
    }

    void PlayerAuthenticated() {
        string playerName = GameServices.GetPlayerName();

        // fbNameIsSet stops a game-services sign-in from replacing a name that Facebook has
        // filled.
        if (!string.IsNullOrEmpty(playerName) && !fbNameIsSet) {
            nameField.SetText(playerName);
        }

        RefreshGPGSButton(false);
    }

    void PlayerAuthFailed() {
        RefreshGPGSButton(true);
    }

    /// <summary>
    /// active means the button offers login, shown with the basic material and the login label;
    /// otherwise it uses the gray material and the logged-in label.
    /// </summary>
    void RefreshGPGSButton(bool active) {
        if (active) {
            gpgsUnderlay.material = basicUnderlayMaterial;
            gpgsButtonLabel.Refresh("name_choose_login_with");
        } else {
            gpgsUnderlay.material = grayUnderlayMaterial;
            gpgsButtonLabel.Refresh("logged_in_new");
        }
    }

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
        if (GameSessionInfo.IsFirst()) {
            Analytics.AddPendingEvent("1st_session_start", new System.Collections.Generic.Dictionary<string, object>() { { "name_popup", 1 } });
            Analytics.ReportPendingEvent("1st_session_start");
        }
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    #region UI Events

    public void EscapeButtonAction() {
        
    }

    void SkipAction() {
        TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.NameChosen);

        PlayerData.SetName("Player");
        Hide();
    }

    void NameAction() {
        // Is the input text still the default one?
        if (!cleared && nameField.text.Equals(initialName)) {
            nameField.text = string.Empty;
            cleared = true;
        }

        nameField.ToggleKeyboard(true);
    }

    private void ConfirmAction() {
        TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.NameChosen);

        // Empty text and the untouched placeholder both save the default name.
        if (!string.IsNullOrEmpty(nameField.text) && !nameField.text.Equals(initialName))
            PlayerData.SetName(nameField.text);
        else
            PlayerData.SetName("Player");

        Hide();
    }

    void LoginGPlusAction() {
        // Greys the button before the result arrives; PlayerAuthFailed turns it back on.
        RefreshGPGSButton(false);
        GameServices.AuthenticatePlayer(false);
    }

    void LoginFBAction() {
        SocialMedia.LoginToFb(null);
    }

    void FBLoginSuccess() {
        // Set at once, before the name is fetched, so a game-services callback arriving in between
        // cannot overwrite the field.
        fbNameIsSet = true;
        StartCoroutine(WaitForFBName());
    }

    IEnumerator WaitForFBName() {
        // Polls each frame until the user-info refresh ends, then uses whatever fbName holds at
        // that point.
        while (SocialMedia.instance.isRefreshingFBUserInfo)
            yield return null;
        SetFBName(SocialMedia.instance.fbName);
    }

    void SetFBName(string fbName) {
        nameField.SetText(fbName);
    }

    void PrivacyPolicy() {
        Application.OpenURL("http://www.studio-site.example/privacy_policy.txt");
    }

    #endregion   

}
