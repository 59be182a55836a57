/*
 * Spins its object about Z. Unscaled time keeps it turning even while timeScale is 0.
 */
using UnityEngine;

public class LoadingSpinner : MonoBehaviour {
    public float degreesPerSecond = -360f;

    void Update() {
        transform.Rotate(0, 0, degreesPerSecond * Time.unscaledDeltaTime);
    }
}
