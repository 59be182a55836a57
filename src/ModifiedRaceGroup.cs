/// <summary>
/// A race group whose races are ModifiedRaceData, so each one carries a rating cap.
/// </summary>
[System.Serializable]
public class ModifiedRaceGroup : RaceGroup<ModifiedRaceData> {
}
