using System;
using UnityEngine;

/// <summary>
/// The map: its tiers' pins and the info bar of the pin pressed last.
/// </summary>
public class MapPane : MonoBehaviour {
    public MapTier[] tiers;
    public RaceInfoBar infoBar;
    public GameObject dailyListButton;
    public CheckboxGroup bossCheckboxes;
    public DailyListWindow dailyListWindow;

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
        ShowRaceReturn();
    }

    /// <summary>
    /// Back from a won race that moved a group on, the map shows it: the ranking climb, the daily
    /// day stamped, or the boss race with its next box.
    /// </summary>
    void ShowRaceReturn() {
        Race race = Race.current;
        if (race == null || !race.won || race.raceData.Tier < 1) {
            return;
        }
        RaceData data = race.raceData;
        RaceTier tier = RaceManager.Instance.GetTierData(data.Tier);
        bool movedOn = RaceManager.GetStep(data.Tier, data.Variant) == data.Index + 1;
        if (data.Variant == RaceVariant.Influence && movedOn) {
            RankingWindow window = MenuControl.instance.rankingWindow;
            window.SetForTier(data.Tier, true);
            window.Show();
            window.AnimateForNext();
            window.SetButtonAction(Pin(data.Tier, MapItem.Type.Ranking).ButtonAction);
        } else if (data.Variant == RaceVariant.Daily && DailyManager.Instance.GetState(data.Index, tier.dailyRaceGroup.MaxStep) == DailyState.Completed) {
            Pin(data.Tier, MapItem.Type.Daily).ButtonAction();
            ShowDailyListAction();
            dailyListWindow.StampDay(data.Index);
        } else if (data.Variant == RaceVariant.Boss && movedOn && !tier.bossRaceGroup.IsCompleted) {
            Pin(data.Tier, MapItem.Type.Boss).ButtonAction();
            bossCheckboxes.AnimateForNext();
        }
    }

    RaceMapItem Pin(int tier, MapItem.Type type) {
        return Array.Find(tiers[tier - 1].itemsAnchor.GetComponentsInChildren<RaceMapItem>(), item => item.type == type);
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

        dailyListButton.SetActive(group.Variant == RaceVariant.Daily);
        bossCheckboxes.gameObject.SetActive(group.Variant == RaceVariant.Boss);
        if (group.Variant == RaceVariant.Boss) {
            bossCheckboxes.Set(group.MaxStep, group.CurrentStep);
        }

        if (selectedItem != null) {
            selectedItem.ToggleAnim(false);
        }
        selectedItem = item;
        item.ToggleAnim(true);
    }

    void ShowDailyListAction() {
        dailyListWindow.SetForTier(infoBar.currentTier);
        dailyListWindow.Show();
    }

    void RaceAction() {
        MenuControl.instance.GoRace();
    }

    public void ZoneRankChosen(ZoneRaceData.Rank rank) {
        infoBar.ZoneRankChosen(rank);
    }
}
