using System;
using UnityEngine;

/// <summary>
/// The map: its tiers' pins and the info bar of the pin pressed last.
/// </summary>
public class MapPane : MonoBehaviour {
    public MapTier[] tiers;
    public RaceInfoBar infoBar;

    private RaceMapItem selectedItem;
    private Func<RaceData> selectedRace;

    /// <summary>
    /// The current race of the chosen group, or null when that group can't be raced now.
    /// </summary>
    public RaceData SelectedRace { get { return selectedRace != null ? selectedRace() : null; } }

    void Start() {
        for (int i = 0; i < tiers.Length; i++) {
            tiers[i].Setup(this, i + 1);
        }
        RaceMapItem first = tiers[RaceManager.Instance.ClampedUnlockedTier - 1].itemsAnchor.GetComponentInChildren<RaceMapItem>();
        if (first != null) {
            first.ButtonAction();
        }
    }

    /// <summary>
    /// A pin of a locked tier shows the locked card with the boss of the tier before it.
    /// </summary>
    public void ItemPressed<T>(RaceMapItem item, RaceGroup<T> group) where T : RaceData, new() {
        if (!RaceManager.Instance.IsTierUnlocked(group.Tier)) {
            infoBar.SetForLocked(group.Tier, RaceManager.Instance.GetTierData(group.Tier - 1).bossRaceGroup.MapPicId);
            selectedRace = null;
        } else {
            infoBar.LoadRace(group);
            selectedRace = () => group.CanRace() ? group.GetCurrentRace() : null;
        }

        if (selectedItem != null) {
            selectedItem.ToggleAnim(false);
        }
        selectedItem = item;
        item.ToggleAnim(true);
    }

    void RaceAction() {
        MenuControl.instance.GoRace();
    }

    public void ZoneRankChosen(ZoneRaceData.Rank rank) {
        infoBar.ZoneRankChosen(rank);
    }
}
