using UnityEngine;

/// <summary>
/// A collider-backed surface that MTouchSCamController presses, drags and releases.
/// </summary>
public class Touchable : MonoBehaviour {
    public virtual void OnTouchDown() { }
    public virtual void OnTouchUp() { }
    public virtual void OnTouchDrag() { }
}
