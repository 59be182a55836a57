/// <summary>
/// Race lengths; ProfileData keeps a car's best time only for Quarter.
/// </summary>
public enum RaceDistance {
    Quarter,
    Half
}
