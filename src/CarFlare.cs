using UnityEngine;

/// <summary>
/// A light flare on a car; ForceVisible shows it whatever hid it, as for a preview render.
/// </summary>
public class CarFlare : MonoBehaviour {
    public Renderer flareRenderer;

    public void ForceVisible() {
        gameObject.SetActive(true);
        Renderer r = flareRenderer ? flareRenderer : GetComponent<Renderer>();
        if (r) {
            r.enabled = true;
        }
    }
}
