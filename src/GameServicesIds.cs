/*
 * Maps each LeaderboardID to the string id the services know that board by. The map holds ten
 * entries and leaves out empty_id, so looking that one up with the indexer throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;

public static class GameServicesIds {
    public static readonly Dictionary<LeaderboardID, string> leaderboardIDMap = new Dictionary<LeaderboardID, string> {
        { LeaderboardID.Tier1BestTime, "tier1_best_time" },
        { LeaderboardID.Tier2BestTime, "tier2_best_time" },
        { LeaderboardID.Tier3BestTime, "tier3_best_time" },
        { LeaderboardID.Tier4BestTime, "tier4_best_time" },
        { LeaderboardID.Tier5BestTime, "tier5_best_time" },
        { LeaderboardID.Tier1BestTimeHalfMile, "tier1_best_time_half_mile" },
        { LeaderboardID.Tier2BestTimeHalfMile, "tier2_best_time_half_mile" },
        { LeaderboardID.Tier3BestTimeHalfMile, "tier3_best_time_half_mile" },
        { LeaderboardID.Tier4BestTimeHalfMile, "tier4_best_time_half_mile" },
        { LeaderboardID.Tier5BestTimeHalfMile, "tier5_best_time_half_mile" }
    };
}
