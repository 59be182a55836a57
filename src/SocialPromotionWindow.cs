/*
 * Drives a slide-out social promotion panel. Its visibility is tracked by a flag and shown by
 * moving the panel sideways rather than deactivating it. Show flips the button pair and enables
 * the lock collider, then either raises a no-network popup or subscribes to network changes and
 * starts the promotion flow. Hide reverses these steps and unsubscribes, and closing the
 * no-network popup also hides the panel.
 */
using UnityEngine;

public class SocialPromotionWindow : Window, IEscapeBackable {
    public GameObject buttonOn;
    public GameObject buttonOff;
    public BoxCollider lockCol;
    public GameObject underlay;
    private Vector3? initialPosition = null;
    public float width = 500;
    private bool isVisible = false;

    public override void SetActive(bool active) {
        isVisible = active;
        // The first call records the resting position, and later calls slide relative to it. For
        // example, a resting x of 100 with width 500 shows the panel at -400 and hides it back at
        // 100.
        if(!initialPosition.HasValue) {
            initialPosition = transform.localPosition;
        }
        if(isVisible) {
            transform.SetLocalPositionX(initialPosition.Value.x - width);
        }
        else {
            transform.SetLocalPositionX(initialPosition.Value.x);
        }
    }

    public override bool IsActive() {
        return isVisible;
    }

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
        buttonOff.SetActive(false);
        buttonOn.SetActive(true);
        lockCol.enabled = true;

        if(!Connectivity.IsInternetConnected()) {
            CreateNoNetPopup();
        }
        else {
            // Subscribed only on the online path. The removal in Hide leaves the event unchanged
            // when the handler was never added.
            Connectivity.networkStateChange += ConnectionState;            
            SocialPromotion.instance.CreateRewardAlreadyOwnedPopup();
            SocialPromotion.instance.Init();
            SocialPromotion.instance.IndicatorState(false);
            SocialMedia.instance.CheckAskPopups();
            // The underlay is turned on only when online, but Hide turns it off in both cases.
            underlay.SetActive(true);
            SocialMedia.dailyFreeCarNotifOnce = true;
        }
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
        buttonOff.SetActive(true);
        buttonOn.SetActive(false);
        lockCol.enabled = false;
        underlay.SetActive(false);
        Connectivity.networkStateChange -= ConnectionState;
    }

    public void EscapeButtonAction() {
        Hide();
    }

    private void ConnectionState(bool state){
        // Only a lost connection triggers a reaction; regaining it does nothing.
        if(!state) {
            CreateNoNetPopup();
        }        
    }

    public void CreateNoNetPopup() {
        Popup popup = PopupManager.GetCleanPopup();
        popup.Init(CloseNoInternetWindow);
        popup.SetLabel("popup_no_net_label");
        popup.SetBody("popup_no_net");
        popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, CloseNoInternetWindow, true, "popup_ok"));
    }

    void CloseNoInternetWindow() {
        Hide();
    }
}
