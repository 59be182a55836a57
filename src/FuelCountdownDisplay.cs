/*
 * Shows a countdown as minutes and seconds in a localized label. Set stores the starting seconds,
 * refreshes the label and schedules Tick to run every second, one second apart. Each Tick counts
 * down by one and stops at zero. Hiding the display through SetActive(false) cancels the tick.
 */
using UnityEngine;
using MIVEFEN.Localization;
using UnityEngine.UI;

public class FuelCountdownDisplay : MonoBehaviour {

    public TMProLocalizedLabel display;
    private int currentSeconds = 0;

    public void Set(int seconds, int secondsMax) {
	    currentSeconds = seconds;
	    // Scheduling happens here, so every call to Set restarts the one-second schedule from the
	    // new value.
	    this.ReinvokeRepeating(Tick, 1, 1);
        Refresh();
	}
    void Tick() {
        currentSeconds--;
        // At zero the tick keeps firing while the display stays shown, but the value is held at 0.
        if (currentSeconds <= 0) {
            currentSeconds = 0;
        }
        Refresh();
    }
    void Refresh() {
        // For example, 125 seconds gives min 2 and sec 5, and both go to the label unpadded, as
        // "2" and "5".
        int min = currentSeconds / 60;
        int sec = currentSeconds % 60;

        display.Refresh(display.localizationId, min.ToString(), sec.ToString());
    }

    public void SetActive(bool active) {
        gameObject.SetActive(active);

        if (!active)
            this.CancelInvoke(Tick);
    }
}
