/// <summary>
/// A serializable AIRaceData type with no members of its own, for limited races.
/// </summary>
[System.Serializable]
public class LimitedRaceData : AIRaceData {
}
