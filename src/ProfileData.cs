using System;
using UnityEngine;

public static class ProfileData {
    private const string PremiumEarnedKey = "ProfilePremiumEarned";
    private const string BestTimeKey = "ProfileBestTime";

    public static int PremiumEarned {
        get { return PlayerPrefs.GetInt(PremiumEarnedKey); }
    }

    public static void AddPremium(int amount) {
        PlayerPrefs.SetInt(PremiumEarnedKey, PremiumEarned + amount);
    }

    /// <summary>
    /// Milliseconds; 0 while the car has no quarter-mile time.
    /// </summary>
    public static int GetCarBestTime(string carId) {
        return PlayerPrefs.GetInt(BestTimeKey + carId);
    }

    public static int GetTierBestTime(int tier, RaceDistance distance) {
        return PlayerPrefs.GetInt(BestTimeKey + tier + distance);
    }

    /// <summary>
    /// A finished race's time becomes the car's best quarter-mile time and its tier's best for its
    /// distance where it beats them; a new tier best goes to that tier's board for the distance.
    /// </summary>
    public static void RecordRaceTime(RaceData race, string carId, int time) {
        if (race.distance == RaceDistance.Quarter) {
            RecordBest(BestTimeKey + carId, time);
        }
        if (RecordBest(BestTimeKey + race.Tier + race.distance, time)) {
            string board = "Tier" + race.Tier + (race.distance == RaceDistance.Half ? "BestTimeHalfMile" : "BestTime");
            GameServices.ReportScore(GameServicesIds.leaderboardIDMap[(LeaderboardID)Enum.Parse(typeof(LeaderboardID), board)], time);
        }
        PlayerPrefs.Save();
    }

    private static bool RecordBest(string key, int time) {
        int best = PlayerPrefs.GetInt(key);
        if (best > 0 && best <= time) {
            return false;
        }
        PlayerPrefs.SetInt(key, time);
        return true;
    }
}
