/// <summary>
/// A serializable race group holding influence race data, with no members of its own.
/// </summary>
[System.Serializable]
public class InfluenceRaceGroup : RaceGroup<InfluenceRaceData> {
}
