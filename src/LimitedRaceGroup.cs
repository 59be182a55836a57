/// <summary>
/// A serializable race group holding limited race data, with no members of its own.
/// </summary>
[System.Serializable]
public class LimitedRaceGroup : RaceGroup<LimitedRaceData> {
}
