/// <summary>
/// A serializable AIRaceData type with no members of its own, for influence races.
/// </summary>
[System.Serializable]
public class InfluenceRaceData : AIRaceData {
}
