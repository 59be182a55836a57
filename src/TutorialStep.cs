/// <summary>
/// Tutorial stages in order; TutorialManager compares them by value and saves them as ints.
/// </summary>
public enum TutorialStep {
    SoloRace,
    InitialOpponentRace,
    InitialOpponentRaceLost,
    ZoneRace,
    ZoneRaceExplained,
    InfluenceRace,
    InfluenceRaceExplained,
    BossRace,
    BossRaceExplained,
    ZeroRacesAfterRanking,
    Done
}
