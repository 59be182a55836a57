// The content the engine would load: every area's placeholder prefabs and the game's scene layouts, registered with EngineHost.
using System;
using System.Collections.Generic;
using System.Reflection;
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

        MenuBuilders.Add(() => TouchCamera(null));
        CarAssets.Register();
        MapAssets.Register();
        MenuAssets.Register();
        GarageAssets.Register();
        CustomizeAssets.Register();
        RaceAssets.Register();

        EngineHost.RegisterScene(StartScene, CoreAssets.BuildStart);
        EngineHost.RegisterScene(MenuScene, () => Run(MenuBuilders));
        EngineHost.RegisterScene(RaceScene, () => Run(RaceBuilders));
        EngineHost.RegisterScene("IntersceneLoader", CoreAssets.BuildLoader);
        EngineHost.RegisterScene("AfterBossLoader", CoreAssets.BuildLoader);
    }

    private static void Run(List<Action> builders) {
        foreach (Action build in builders.ToArray()) build();
    }

    // Builders the areas share: a root made inactive before its components (so no Awake runs), children, blank art.
    public static GameObject Prefab(string name) {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0, bool active = true) {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A scene's touch input: an orthographic camera of screen size whose controller presses what a touch hits.
    /// </summary>
    public static MTouchSCamController TouchCamera(GameObject parent) {
        GameObject go = new GameObject("UICamera");
        if (parent) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(0, 0, -100);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 540;
        MTouchSCamController input = go.AddComponent<MTouchSCamController>();
        input.cam = cam;
        return input;
    }

    public static T Add<T>(GameObject parent, string name, float x = 0, float y = 0) where T : Component {
        return Child(parent, name, x, y).AddComponent<T>();
    }

    public static void Set(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    public static Sprite Blank(string name) {
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    public static Sprite[] Blanks(string name, int count) {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Blank(name + i);
        return sprites;
    }

    public static AudioClip Clip(string name) {
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    // A touch area of size x height (square when height is 0); a button sends method to target.
    public static T Button<T>(GameObject go, string method, GameObject target = null, float size = 60, float height = 0) where T : MultiTouchable {
        go.AddComponent<BoxCollider>().size = new Vector3(size, height > 0 ? height : size, 1);
        T touchable = go.AddComponent<T>();
        if (touchable is MultiTouchButton button) {
            button.target = target;
            button.methodToCall = method;
        }
        return touchable;
    }

    public static MultiTouchButton Button(GameObject go, string method, GameObject target = null, float size = 60, float height = 0) {
        return Button<MultiTouchButton>(go, method, target, size, height);
    }
}
