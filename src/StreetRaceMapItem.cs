/*
 * Zone race pin that shows one to three stars for the highest rank the current car can take on. A
 * car below the group's tier gets one star. Otherwise the car's simulated quarter time is rated
 * against Pro and then Amateur, as RaceInfoBar does for its rank chooser. Setup keeps the group as
 * a ZoneRaceGroup for Refresh to use.
 */
using UnityEngine;
using TMPro;

public class StreetRaceMapItem : RaceMapItem {

    private const string PrefabPath = "Prefabs/MapItems/StreetRaceMapItem";

    public GameObject[] stars;

    private ZoneRaceGroup raceGroup;

    private float elemWidth = 20f;

    public static new StreetRaceMapItem Create() {
        return CreationHelper.Spawn<StreetRaceMapItem>(PrefabPath);
    }

    /// <summary>
    /// Here ZoneRaceData is the method's own type parameter, not the class, so this override
    /// accepts any race group. The as-cast stores null for groups that are not zone groups.
    /// </summary>
    public override void Setup<ZoneRaceData>(RaceGroup<ZoneRaceData> raceGroup) {
        base.Setup(raceGroup);

        this.raceGroup = raceGroup as ZoneRaceGroup;
    }

    public override void Refresh() {
        base.Refresh();

        PlayerCar playerCar = CarManager.Instance.CurrentPlayerCar;
        if (playerCar.Data.tier < raceGroup.Tier) {
            SetStars(1);
        } else {
            int playerTime = playerCar.GetSimdQuarterTime();

            RaceData race = raceGroup.GetRace(ZoneRaceData.Rank.Pro);
            RaceDifficulty difficultyForPro = RaceManager.Instance.CalcRelativeDifficultyByTime(race.Tier, race.targetTime, playerTime);
            if (difficultyForPro == RaceDifficulty.Impossible) {
                race = raceGroup.GetRace(ZoneRaceData.Rank.Amateur);
                RaceDifficulty difficultyForAmateur = RaceManager.Instance.CalcRelativeDifficultyByTime(race.Tier, race.targetTime, playerTime);

                if (difficultyForAmateur == RaceDifficulty.Impossible) {
                    // not even amateur -> default to rookie
                    SetStars(1);
                } else {
                    // amateur OK, but not pro -> default to amateur
                    SetStars(2);
                }
            } else {
                SetStars(3);
            }
        }
    }

    private void SetStars(int count) {
        
        // Centers the visible stars: count 3 with width 20 gives xMin −20 and positions −20, 0,
        // 20; count 1 sits at 0.
        float xMin = -elemWidth * Mathf.Max(count - 1, 0) / 2f;
        for (int i = 0; i < count; i++) {
            stars[i].SetActive(true);
            stars[i].transform.SetLocalPositionX(xMin + i * elemWidth);
        }

        // Hides every star past the count.
        for (int i = count; i < stars.Length; i++) {
            stars[i].SetActive(false);
        }
    }

}
