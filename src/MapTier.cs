/*
 * Places the map pins for one tier. Setup runs through the tier's seven race groups in a fixed
 * order and adds a pin only for a group that has races. Each pin keeps closures over its group: a
 * refresh rebuilds the pin from that group and may grey it out, and a press goes to the MapPane.
 */
using System;
using UnityEngine;

/// <summary>
/// One tier's part of the map: a pin for each race group of the tier that has races.
/// </summary>
public class MapTier : MonoBehaviour {
    public Transform itemsAnchor;
    public int tier;

    public void Setup(MapPane pane, int tier) {
        this.tier = tier;
        RaceTier data = RaceManager.Instance.GetTierData(tier);
        Add(pane, MapItem.Type.Ranking, RankingRaceMapItem.Create, data.influenceRaceGroup);
        Add(pane, MapItem.Type.Street, StreetRaceMapItem.Create, data.zoneRaceGroup);
        Add(pane, MapItem.Type.Boss, RaceMapItem.Create, data.bossRaceGroup);
        Add(pane, MapItem.Type.Daily, RaceMapItem.Create, data.dailyRaceGroup);
        Add(pane, MapItem.Type.Modified, RaceMapItem.Create, data.modifiedGroup);
        Add(pane, MapItem.Type.Limited, RaceMapItem.Create, data.limitedRaceGroup);
        Add(pane, MapItem.Type.Master, RaceMapItem.Create, data.masterRaceGroup);
    }

    private void Add<T>(MapPane pane, MapItem.Type type, Func<RaceMapItem> create, RaceGroup<T> group) where T : RaceData, new() {
        // A group with no races gets no pin, so a tier may show fewer than seven.
        if (!group.HasRaces()) {
            return;
        }
        RaceMapItem item = create();
        item.type = type;
        item.transform.SetParent(itemsAnchor, false);
        // Both closures capture this item and this group, so every later Refresh rebuilds the pin
        // from the same group.
        item.onRefresh = () => {
            item.Setup(group);
            if (item.manualGrayOut) {
                // Greyed while the group can't be raced or while the daily cooldown has time left.
                item.SetGrayedOut(!group.CanRace() || DailyManager.Instance.CooldownSeconds > 0);
            }
        };
        item.onPress = () => pane.ItemPressed(item, group);
        item.Refresh();
        item.SetMultiplayer();
    }

    public void RefreshMultiplayerStatus() {
        // True includes inactive pins, so hidden ones are updated as well.
        foreach (RaceMapItem item in itemsAnchor.GetComponentsInChildren<RaceMapItem>(true)) {
            item.SetMultiplayer();
        }
    }
}
