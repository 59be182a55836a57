/// <summary>
/// Boss races; beating the last one unlocks the next tier.
/// </summary>
[System.Serializable]
public class BossRaceGroup : RaceGroup<AIRaceData> {
    public int CurrentTotalStep { get { return SavedStep; } }
}
