using UnityEngine;

/// <summary>
/// A collider-backed control that MTouchSCamController presses and releases, one finger each.
/// </summary>
public class MultiTouchable : MonoBehaviour {
    public virtual void OnTouchDown(Vector2 position) { }
    public virtual void OnTouchUp(Vector2 position) { }
}
