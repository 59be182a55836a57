// The content the engine would load: every area's placeholder prefabs and the game's scene layouts, registered with EngineHost.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameAssets {
    public const string StartScene = "Start";
    public const string MenuScene = "Menu";
    public const string RaceScene = "Race";

    public static readonly List<Action> MenuBuilders = new List<Action>();
    public static readonly List<Action> RaceBuilders = new List<Action>();

    private static bool registered;

    static GameAssets() {
        EngineHost.ResetHook += () => registered = false;
    }

    /// <summary>
    /// Registers every area's prefabs and the scenes once per EngineHost.Reset.
    /// </summary>
    public static void RegisterAll() {
        if (registered) return;
        registered = true;
        MenuBuilders.Clear();
        RaceBuilders.Clear();

        CoreAssets.Register();
        CarAssets.Register();
        MapAssets.Register();
        MenuAssets.Register();
        RaceAssets.Register();
        MultiplayerAssets.Register();

        EngineHost.RegisterScene(StartScene, CoreAssets.BuildStart);
        EngineHost.RegisterScene(MenuScene, () => Run(MenuBuilders));
        EngineHost.RegisterScene(RaceScene, () => Run(RaceBuilders));
        EngineHost.RegisterScene("IntersceneLoader", CoreAssets.BuildLoader);
        EngineHost.RegisterScene("AfterBossLoader", CoreAssets.BuildLoader);
    }

    private static void Run(List<Action> builders) {
        foreach (Action build in builders.ToArray()) build();
    }
}
