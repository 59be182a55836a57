/// <summary>
/// Graphics levels; the value is the shader LOD the level allows.
/// </summary>
public enum Quality {
    Low = 200,
    Medium = 300,
    High = 400
}
