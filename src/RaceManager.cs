using UnityEngine;

/// <summary>
/// The map's tiers from the game data, the player's saved steps through their groups and the
/// difficulty of a race for a given time.
/// </summary>
public class RaceManager {
    private static RaceManager instance;
    public static RaceManager Instance {
        get {
            if (instance == null || instance.tiers != GameData.instance.raceTiers) {
                instance = new RaceManager(GameData.instance.raceTiers);
            }
            return instance;
        }
    }

    private readonly RaceTier[] tiers;

    private RaceManager(RaceTier[] tiers) {
        this.tiers = tiers;
        for (int i = 0; i < tiers.Length; i++) {
            tiers[i].Init(i + 1);
        }
    }

    public int TierCount { get { return tiers.Length; } }

    /// <summary>
    /// One above the last tier whose bosses are all beaten; past the last tier once all are.
    /// </summary>
    public int UnlockedTier {
        get {
            int tier = 1;
            while (tier <= TierCount && GetTierData(tier).bossRaceGroup.IsCompleted) {
                tier++;
            }
            return tier;
        }
    }

    public int ClampedUnlockedTier { get { return Mathf.Clamp(UnlockedTier, 1, TierCount); } }

    public bool IsTierUnlocked(int tier) {
        return tier <= UnlockedTier;
    }

    public RaceTier GetTierData(int tier) {
        return tiers[tier - 1];
    }

    public RaceDifficulty CalcRelativeDifficultyByTime(int tier, int targetTime, int playerTime) {
        return GetTierData(Mathf.Clamp(tier, 1, TierCount)).GetDifficulty(playerTime - targetTime);
    }

    /// <summary>
    /// A won race moves its group on only if it was the group's current race, so a restarted or
    /// repeated race is not counted twice; street races have no steps.
    /// </summary>
    public void RaceFinished(RaceData race, bool won) {
        if (race.Tier < 1) {
            return;
        }
        if (race.Variant == RaceVariant.Daily) {
            DailyManager.Instance.RaceFinished(race.Tier, won);
        } else if (won && race.Variant != RaceVariant.Zone && GetStep(race.Tier, race.Variant) == race.Index) {
            SetStep(race.Tier, race.Variant, race.Index + 1);
        }
    }

    private static string StepKey(int tier, RaceVariant variant) {
        return "race_step_" + tier + "_" + (int)variant;
    }

    public static int GetStep(int tier, RaceVariant variant) {
        return PlayerPrefs.GetInt(StepKey(tier, variant), 0);
    }

    public static void SetStep(int tier, RaceVariant variant, int step) {
        PlayerPrefs.SetInt(StepKey(tier, variant), step);
        PlayerPrefs.Save();
    }
}
