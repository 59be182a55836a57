/*
 * Rebroadcasts Unity's application pause, resume and quit callbacks as static events. Pause and
 * resume are dropped while Global reports suppression.
 */
using System;
using UnityEngine;

public class AppStateEventDispatcher : MonoBehaviour {
    public static event Action WillPause;
    public static event Action WillResume;
    public static event Action WillQuit;

    private void OnApplicationPause(bool pause) {
        if (Global.PauseEventSuppressed()) return;
        Action handler = pause ? WillPause : WillResume;
        if (handler != null) handler();
    }

    private void OnApplicationQuit() {
        if (WillQuit != null) WillQuit();
    }
}
