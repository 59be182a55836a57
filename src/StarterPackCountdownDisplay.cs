/*
 * Shows the seconds left on the current starter pack and asks Reinvoke to run RefreshTime again a
 * second later, until OnDisable cancels it; some other code must make the first call.
 */
using UnityEngine;

public class StarterPackCountdownDisplay : MonoBehaviour {
    public TextMesh display;

    public void RefreshTime() {
        display.text = FormatHelper.FormatSeconds(PromotionManager.Instance.SecondsUntilCurrentPackEnd);
        this.Reinvoke(RefreshTime, 1f);
    }

    private void OnDisable() {
        this.CancelInvoke(RefreshTime);
    }
}
