using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part: registers the content, opens the start scene, runs frames and prints
/// what the game did.
/// </summary>
public static class Program {
    private const float FrameTime = 1f / 30f;

    public static void Main(string[] args) {
        GameAssets.RegisterAll();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.name);

        SceneManager.LoadScene(GameAssets.StartScene);
        Run(3f);

        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Session: " + GameSessionInfo.sessionNumber + ", music volume " + Options.MusicVolume);
        Console.WriteLine("Cars in data: " + CarManager.Instance.data.cars.Length);
        Console.WriteLine("Systems:");
        foreach (Transform system in PersistentAnchor.Get()) {
            Console.WriteLine("  " + system.name);
            foreach (Transform child in system) Console.WriteLine("    " + child.name);
        }
    }

    private static void Run(float seconds) {
        for (float t = 0; t < seconds; t += FrameTime) EngineHost.Step(FrameTime);
    }
}
