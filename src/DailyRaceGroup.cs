/// <summary>
/// The daily races of a tier; which one is current is DailyManager's, shared by all tiers.
/// </summary>
[System.Serializable]
public class DailyRaceGroup : RaceGroup<DailyRaceData> {
    public override DailyRaceData GetCurrentRace() {
        return races[DailyManager.Instance.CurrentIndex % MaxStep];
    }
}
