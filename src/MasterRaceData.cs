/// <summary>
/// A serializable AIRaceData type with no members of its own, for master races.
/// </summary>
[System.Serializable]
public class MasterRaceData : AIRaceData {
}
