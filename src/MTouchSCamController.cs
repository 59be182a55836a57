/*
 * Tracks each finger by its id from the moment it touches down. The first collider hit picks the
 * handler, and a MultiTouchable on it takes priority over a Touchable. That handler keeps
 * receiving the finger's later phases wherever the finger moves. Turning the controller off, or
 * disabling it, sends a touch-up to every held handler and forgets them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Casts each touch through this object's camera and hands its down, drag and up to the
/// MultiTouchable or Touchable whose collider it hits first; while off, held touches are released.
/// </summary>
public class MTouchSCamController : MonoBehaviour {
    public Camera cam;
    public int layerMask = Physics.DefaultRaycastLayers;

    private bool active = true;
    /// <summary>
    /// Finger id to the component that got that finger's touch-down.
    /// </summary>
    private readonly Dictionary<int, Component> held = new Dictionary<int, Component>();

    private void Awake() {
        if (!cam) cam = GetComponent<Camera>();
    }

    public void Toggle(bool active) {
        this.active = active;
        if (!active) ReleaseAll();
    }

    public bool IsActive() {
        return active;
    }

    private void Update() {
        if (!active) return;
        for (int i = 0; i < Input.touchCount; i++) {
            Touch touch = Input.GetTouch(i);
            Component target;
            // A finger not in held leaves target null, so its later phases do nothing.
            held.TryGetValue(touch.fingerId, out target);
            switch (touch.phase) {
                case TouchPhase.Began:
                    target = HitTest(touch.position);
                    // A touch that hits nothing is not recorded, so that finger is ignored until
                    // it lifts.
                    if (!target) break;
                    held[touch.fingerId] = target;
                    if (target is MultiTouchable) ((MultiTouchable)target).OnTouchDown(touch.position);
                    else ((Touchable)target).OnTouchDown();
                    break;
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    // Only a Touchable gets drag calls; a MultiTouchable gets just down and up.
                    if (target is Touchable && target) ((Touchable)target).OnTouchDrag();
                    break;
                // Covers Ended and Canceled, and releases the held handler, if any.
                default:
                    held.Remove(touch.fingerId);
                    Release(target, touch.position);
                    break;
            }
        }
    }

    private Component HitTest(Vector2 position) {
        RaycastHit hit;
        if (!Physics.Raycast(cam.ScreenPointToRay(position), out hit, float.PositiveInfinity, layerMask)) return null;
        Component target = hit.collider.GetComponent<MultiTouchable>();
        return target ? target : hit.collider.GetComponent<Touchable>();
    }

    private static void Release(Component target, Vector2 position) {
        if (!target) return;
        if (target is MultiTouchable) ((MultiTouchable)target).OnTouchUp(position);
        else ((Touchable)target).OnTouchUp();
    }

    private void ReleaseAll() {
        // Loops over a copy, so held can change while the handlers run. These touches end outside
        // Update, so the mouse position stands in for their position.
        foreach (Component target in new List<Component>(held.Values)) Release(target, Input.mousePosition);
        held.Clear();
    }

    private void OnDisable() {
        ReleaseAll();
    }
}
