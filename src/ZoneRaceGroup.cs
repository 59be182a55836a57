using UnityEngine;

/// <summary>
/// Street races: one race per rank, in rank order, raced again and again at the rank the player
/// picks.
/// </summary>
[System.Serializable]
public class ZoneRaceGroup : RaceGroup<ZoneRaceData> {
    private string RankKey { get { return "zone_rank_" + Tier; } }

    public ZoneRaceData.Rank Rank { get { return (ZoneRaceData.Rank)PlayerPrefs.GetInt(RankKey, 0); } }

    public void SetRank(ZoneRaceData.Rank rank) {
        PlayerPrefs.SetInt(RankKey, (int)rank);
        PlayerPrefs.Save();
    }

    public ZoneRaceData GetRace(ZoneRaceData.Rank rank) {
        return races[Mathf.Min((int)rank, MaxStep - 1)];
    }

    public override ZoneRaceData GetCurrentRace() {
        return GetRace(Rank);
    }
}
