/*
 * Runs the rating prompt, which has a main group of choices and a thanks group. Each choice
 * reports to the rater singleton. Declining closes the window, while a low or high rating switches
 * to the thanks group. Showing the window queues an analytics flag on the first-session-end event,
 * and Escape acts on whichever group is visible.
 */
using MIVEFEN.Rater.Standard;
using UnityEngine;
using System.Collections.Generic;

public class RaterWindow : Window, IEscapeBackable {

    public GameObject mainGroup;
    public GameObject thanksGroup;

	public override void Show() {
        base.Show();
        mainGroup.SetActive(true);
        thanksGroup.SetActive(false);
        EscapeButtonHandler.Register(this);

        Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
        analyticsParams.Add("rater_popup", 1);
        Analytics.AddPendingEvent("1st_session_end", analyticsParams);
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    private void ShowThanks() {
        thanksGroup.SetActive(true);
        mainGroup.SetActive(false);
    }

    public void NoAction() {
        StandardRaterBase<Rater>.Instance.NoAction();
        Hide();
    }

    public void LowAction() {
        StandardRaterBase<Rater>.Instance.LowAction();
        ShowThanks();
    }

    public void HighAction() {
        StandardRaterBase<Rater>.Instance.HighAction();
        ShowThanks();
    }

    private void ThanksAction() {
        Hide();
    }

    public void EscapeButtonAction() {
        // Escape on the main group counts as declining. On the thanks group it only closes the
        // window.
        if(mainGroup.activeSelf) {
            NoAction();
        }
        else if(thanksGroup.activeSelf) {
            ThanksAction();
        }
    }
}
