using UnityEngine;

/// <summary>
/// Counts the daily race's cooldown down and says whether the same race or the next one follows.
/// </summary>
public class DailyRaceCooldownDisplay : MonoBehaviour {
    public TextMesh timeDisplay;
    public MIVEFEN.Localization.TMProLocalizedLabel label;
    private float endTime;

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }

    public void Set(int seconds) {
        endTime = Time.unscaledTime + seconds;
        Show(seconds);
    }

    public void SetForRepeat() {
        label.Refresh("daily_cooldown_repeat");
    }

    public void SetForNext() {
        label.Refresh("daily_cooldown_next");
    }

    void Update() {
        Show(Mathf.Max(0, Mathf.CeilToInt(endTime - Time.unscaledTime)));
    }

    private void Show(int seconds) {
        timeDisplay.text = FormatHelper.FormatSeconds(seconds);
    }
}
