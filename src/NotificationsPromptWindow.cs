/*
 * Asks the player to allow notifications for one screen. ShowFor records the place before showing
 * the window. Allow and Close both mark that place as asked with the player's choice and send an
 * analytics event holding the place name and the choice. Both then hide the window.
 */
using System.Collections.Generic;

public class NotificationsPromptWindow : Window, IEscapeBackable {

    Notifications.Place currentPlace;

    public void ShowFor(Notifications.Place place) {
        currentPlace = place;
        Show();
    }

    void ReportDecision(bool allowed) {
        Notifications.Instance.MarkAskedForNotifs(currentPlace, allowed);
        Analytics.ReportEvent("notification_popup", new Dictionary<string, object>() { { "screen", currentPlace.ToString() }, { "have_allowed", allowed } });
    }

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    #region UI Events

    void AllowAction() {
        ReportDecision(true);
        Hide();
    }
    void CloseAction() {
        ReportDecision(false);
        Hide();
    }

    #endregion

    public void EscapeButtonAction() {
        
    }
}
