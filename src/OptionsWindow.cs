/*
 * Each toggle flips its stored option and then redraws all three checks from the stored values, so
 * the window keeps no copy of its own. Showing the window adds it to the back key handler and
 * hiding it removes it, so the back key closes it while it is open.
 */
using UnityEngine;

/// <summary>
/// Music, sound and notification toggles, each showing its check while on, and the way to the credits.
/// </summary>
public class OptionsWindow : Window, IEscapeBackable {
    public GameObject musicCheck;
    public GameObject soundCheck;
    public GameObject notificationsCheck;
    public CreditsWindow creditsWindow;

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
        // Refreshing after base.Show lets the checks reflect options that changed while the window
        // was hidden.
        Refresh();
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    private void Refresh() {
        musicCheck.SetActive(Options.MusicEnabled);
        soundCheck.SetActive(Options.SoundEnabled);
        notificationsCheck.SetActive(Options.NotificationsEnabled);
    }

    private void MusicAction() {
        Options.MusicEnabled = !Options.MusicEnabled;
        Refresh();
    }

    private void SoundAction() {
        Options.SoundEnabled = !Options.SoundEnabled;
        Refresh();
    }

    private void NotificationsAction() {
        Options.NotificationsEnabled = !Options.NotificationsEnabled;
        Refresh();
    }

    private void CreditsAction() {
        creditsWindow.Show();
    }

    private void HideAction() {
        Hide();
    }

    public void EscapeButtonAction() {
        Hide();
    }
}
