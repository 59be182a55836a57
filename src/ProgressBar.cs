/*
 * Scales the bar's x to a clamped fraction of its first-seen width; Init reads that width only
 * once, so a later Set never treats a shrunk scale as full.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
    public Transform bar;
    private float fullScale;
    private bool initialized;

    public void Init() {
        if (!initialized) {
            fullScale = bar.localScale.x;
            initialized = true;
        }
    }

    public void Set(float progress) {
        Init();
        bar.SetScaleX(fullScale * Mathf.Clamp01(progress));
    }

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }
}
