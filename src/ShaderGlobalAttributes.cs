using UnityEngine;

/// <summary>
/// The scene's values for the car shaders' lighting properties, which CarModel writes into each
/// car material it sets up.
/// </summary>
public class ShaderGlobalAttributes : MonoBehaviour {
    public static ShaderGlobalAttributes instance;

    public string SceneMatteBrightness = "_SceneMatteBrightness";
    public string FakeAO = "_FakeAO";
    public string RimColor = "_RimColor";

    public float attribute1 = 1f;
    public float attribute2 = 1f;
    public Color color1 = Color.white;

    void Awake() {
        instance = this;
    }
}
