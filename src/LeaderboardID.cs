/// <summary>
/// The game services' leaderboards: each tier's best quarter-mile time, then each tier's best
/// half-mile time (in tier order, which the saved-data restore relies on; Tier1BestTime is 1, so a
/// quarter-mile id is its tier).
/// </summary>
public enum LeaderboardID {
    empty_id,
    Tier1BestTime,
    Tier2BestTime,
    Tier3BestTime,
    Tier4BestTime,
    Tier5BestTime,
    Tier1BestTimeHalfMile,
    Tier2BestTimeHalfMile,
    Tier3BestTimeHalfMile,
    Tier4BestTimeHalfMile,
    Tier5BestTimeHalfMile
}
