/*
 * Race pin that, for influence race groups, also shows an ordinal position worked out from the
 * group's steps.
 */
using UnityEngine;
using TMPro;

public class RankingRaceMapItem : RaceMapItem {

    private const string PrefabPath = "Prefabs/MapItems/RankingRaceMapItem";

    public TextMeshPro positionDisplay;

    public static new RankingRaceMapItem Create() {
        return CreationHelper.Spawn<RankingRaceMapItem>(PrefabPath);
    }

    public override void Setup<T>(RaceGroup<T> raceGroup) {
        base.Setup(raceGroup);

        if (raceGroup is InfluenceRaceGroup) {
            InfluenceRaceGroup influenceRaceGroup = raceGroup as InfluenceRaceGroup;
            // For example, MaxStep 10 and CurrentStep 3 give 10 − 3 + 1 = 8, so IntToOrdinal
            // receives 8.
            positionDisplay.text = FormatHelper.IntToOrdinal(influenceRaceGroup.MaxStep - influenceRaceGroup.CurrentStep + 1);
        }
    }
}
