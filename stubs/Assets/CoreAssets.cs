// Placeholder content for the start: the first scene with the Global object, and the loader scenes between race and menu.
using UnityEngine;

public static class CoreAssets {
    public static void BuildStart() {
        new GameObject("Global").AddComponent<Global>();
    }

    /// <summary>
    /// A loader scene shows its camera and a turning loading icon; the RaceFinishedOverlay carried over from the race
    /// moves on to the menu.
    /// </summary>
    public static void BuildLoader() {
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("LoadingIcon").AddComponent<GFXLoader>();
    }
}
