using System;
using UnityEngine;

/// <summary>
/// One daily race a day over all tiers: a win moves on to the next race once the cooldown is
/// over, a loss repeats the same race.
/// </summary>
public class DailyManager {
    public const int CooldownLength = 24 * 60 * 60;
    private const string WinsKey = "daily_wins";
    private const string LastKey = "daily_last";
    private const string WonKey = "daily_last_won";
    private const string TierKey = "daily_tier";

    private static DailyManager instance;
    public static DailyManager Instance {
        get {
            if (instance == null) {
                instance = new DailyManager();
            }
            return instance;
        }
    }

    private static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

    private long LastAttempt { get { return long.Parse(PlayerPrefs.GetString(LastKey, "0")); } }
    private bool LastWon { get { return PlayerPrefs.GetInt(WonKey, 0) == 1; } }

    private int Wins { get { return PlayerPrefs.GetInt(WinsKey, 0); } }

    public int CooldownSeconds { get { return (int)Math.Max(0, LastAttempt + CooldownLength - Now); } }

    /// <summary>
    /// The race just won stays current until its cooldown is over.
    /// </summary>
    public int CurrentIndex { get { return Wins - (LastWon && CooldownSeconds > 0 ? 1 : 0); } }

    public bool IsCurrentRaceRepeated() {
        return !LastWon;
    }

    /// <summary>
    /// Days before the current one are completed and later ones still coming; a current day lost
    /// shows its loss while its cooldown runs and stays failed while it is repeated.
    /// </summary>
    public DailyState GetState(int day, int dayCount) {
        int current = CurrentIndex % dayCount;
        if (day != current) {
            return day < current ? DailyState.Completed : DailyState.Inactive;
        }
        if (LastWon || LastAttempt == 0) {
            return LastWon && CooldownSeconds > 0 ? DailyState.Completed : DailyState.Active;
        }
        return CooldownSeconds > 0 ? DailyState.ActiveFailed : DailyState.Failed;
    }

    public DailyRaceData GetNextRace() {
        DailyRaceGroup group = RaceManager.Instance.GetTierData(PlayerPrefs.GetInt(TierKey, 1)).dailyRaceGroup;
        return group.races[(CurrentIndex + 1) % group.MaxStep];
    }

    public void RaceFinished(int tier, bool won) {
        PlayerPrefs.SetString(LastKey, Now.ToString());
        PlayerPrefs.SetInt(WonKey, won ? 1 : 0);
        PlayerPrefs.SetInt(TierKey, tier);
        if (won) {
            PlayerPrefs.SetInt(WinsKey, Wins + 1);
        }
        PlayerPrefs.Save();
    }
}
