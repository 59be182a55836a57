/*
 * Polls internet reachability every frame and raises networkStateChange only when it differs from
 * the last value seen.
 */
using System;
using UnityEngine;

public class Connectivity : MonoBehaviour {
    public static event Action<bool> networkStateChange;

    private bool connected;

    public static bool IsInternetConnected() {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    private void Awake() {
        // Seeds the baseline from the state at start, so no event fires for a connection that was
        // already there.
        connected = IsInternetConnected();
    }

    private void Update() {
        bool now = IsInternetConnected();
        if (now == connected) return;
        connected = now;
        if (networkStateChange != null) networkStateChange(now);
    }
}
