/// <summary>
/// Difficulty bands that RaceTier.GetDifficulty picks from a time margin, easiest first.
/// </summary>
public enum RaceDifficulty {
    Easy,
    Challenging,
    Difficult,
    Impossible
}
