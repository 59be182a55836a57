/// <summary>
/// A serializable race group holding master race data, with no members of its own.
/// </summary>
[System.Serializable]
public class MasterRaceGroup : RaceGroup<MasterRaceData> {
}
