/*
 * Fills the map's race info panel for one race of a tier. SetForLocked shows a locked view with a
 * character and a tier number. The generic LoadRace shows a race group's current race: name,
 * description, info row, pin sprite, progress bar, requirement row, ranking buttons and zone rank
 * chooser. Refresh looks the group up again from RaceManager using currentTier and
 * currentRaceVariant and passes it to LoadRace, so those two fields are the state tying the
 * methods together. A positive daily cooldown schedules Refresh for when it ends, and
 * ZoneRankChosen, called from the rank chooser, sets the zone group's rank and reloads.
 */
using UnityEngine;

public class RaceInfoBar : MonoBehaviour {

    public TextMesh fuelCostDisplay;
    public MIVEFEN.Localization.TMProLocalizedLabel raceNameDisplay;
	public MIVEFEN.Localization.TMProLocalizedLabel raceDescriptionDisplay;
    public RaceInfoDisplayGroup infoDisplays;
    public DailyRaceCooldownDisplay raceCooldownDisplay;
    public ProgressBar raceGroupProgressBar;

    public RankChooser rankChooser;

	public int currentTier;
	public RaceVariant currentRaceVariant;

    public SpriteRenderer pic;

    public RaceButton raceButton;

    public GameObject raceInfoGroup;
    public GameObject tierLockedInfoGroup;
    public MIVEFEN.Localization.TMLocalizedLabel tierLockedInfoDisplay;
    public SpriteRenderer tierLockedPic;
    /// <summary>
    /// Set by SetForLocked and cleared by SetForUnlocked. While it is set, Refresh does nothing, so
    /// a scheduled daily refresh cannot replace the locked view.
    /// </summary>
    private bool isLocked;

    public GameObject requirementGroup;
    public MIVEFEN.Localization.TMProLocalizedLabel requirementLabelDisplay;
    public TextMesh requirementDisplay;
    public GameObject rankingGroup;
    public GameObject rankingGroupMultiplayer;

    public void SetForLocked(int tier, string picId) {
        raceInfoGroup.SetActive(false);
        tierLockedInfoGroup.SetActive(true);
        // The label gets the tier below the given one; for example, tier 3 shows "2".
        tierLockedInfoDisplay.Refresh(tierLockedInfoDisplay.localizationId, (tier - 1).ToString());


        // GetComponentsInChildren includes the root itself and, with true, inactive children, so
        // the root is skipped and only earlier characters are removed before a new one is added.
        foreach (Transform child in tierLockedPic.transform.GetComponentsInChildren<Transform>(true)) {
            if (child != tierLockedPic.transform) {
                Destroy(child.gameObject);
            }
        }


        GameObject boss = Instantiate(MenuSprites.GetBigCharacterGameObject(picId));
        // Assigning parent keeps the world position, which is why the local position and scale are
        // set explicitly just below.
        boss.transform.parent = tierLockedPic.transform;


        boss.transform.localPosition = new Vector3(0, -42f, 0);
        boss.transform.localScale = Vector3.one * 1.35f;

        isLocked = true;
    }

    public void SetForUnlocked() {
        raceInfoGroup.SetActive(true);
        tierLockedInfoGroup.SetActive(false);
        isLocked = false;
    }

    /// <summary>
    /// Only stores the tier and variant. Refresh then resolves the matching race group and calls
    /// the generic LoadRace.
    /// </summary>
    public void LoadRace(int currentTier, RaceVariant variant) {
        SetForUnlocked();
        this.currentTier = currentTier;
        currentRaceVariant = variant;
        Refresh();
    }

    public void LoadRace<T>(RaceGroup<T> raceGroup) where T : RaceData, new(){
        SetForUnlocked();
        currentTier = raceGroup.Tier;
        currentRaceVariant = raceGroup.Variant; // need to hold variant in case of fresh tier jump

        // The current race's own tier and variant replace the group's values, and these stored
        // fields are what later Refresh and ZoneRankChosen calls use.
        RaceData race = raceGroup.GetCurrentRace();
        currentTier = race.Tier;
        currentRaceVariant = race.Variant;        

        raceNameDisplay.Refresh(race.NameId);
        raceDescriptionDisplay.Refresh(race.DescriptionId);
        infoDisplays.SetInfo(race);
        fuelCostDisplay.text = race.fuelCost.ToString();

        // Display daily cooldown timer
        if (race is DailyRaceData) {
            // With time left, the timer is shown and Refresh is scheduled after cooldownSeconds,
            // so the panel rebuilds itself when the cooldown ends.
            int cooldownSeconds = DailyManager.Instance.CooldownSeconds;
            if (cooldownSeconds > 0) {
                raceCooldownDisplay.SetActive(true);
                raceCooldownDisplay.Set(cooldownSeconds);

                this.Reinvoke(Refresh, cooldownSeconds);

                // The race button ends up enabled on every branch of this daily/non-daily choice.
                raceButton.SetEnabled(true);

                if (DailyManager.Instance.IsCurrentRaceRepeated()) {
                    raceCooldownDisplay.SetForRepeat();
                }
                else {
                    raceCooldownDisplay.SetForNext();
                    // When the next daily race differs from the current one, the info row shows
                    // the next race instead of the current one.
                    infoDisplays.SetInfo(DailyManager.Instance.GetNextRace());
                }
            }
            else {
                raceCooldownDisplay.SetActive(false);
                // Cancels a refresh left scheduled by an earlier daily load, so it cannot reload
                // this panel later.
                this.CancelInvoke(Refresh);

                raceButton.SetEnabled(true);
            }
        }
        else {
            raceCooldownDisplay.SetActive(false);
            // Cancel invoke for daily cooldown-refresh
            this.CancelInvoke(Refresh);

            raceButton.SetEnabled(true);
        }

        // The pin sprite is chosen by the variant's integer value. Boss pins use scale 70 at
        // height 140 instead of 110 at height 90.
        pic.sprite = MenuSprites.Instance.GetPinSprite((int)currentRaceVariant);
        pic.transform.localScale = new Vector3(110,110,110);
        pic.transform.localPosition = new Vector3(0,90,1);
        if (currentRaceVariant == RaceVariant.Boss) {
            pic.transform.localScale = new Vector3(70, 70, 70);
            pic.transform.localPosition = new Vector3(0, 140, 1);
        }


        // These flags collect what the race-type checks below need; the SetActive calls after them
        // decide the final visibility of the progress bar and requirement row.
        bool hasProgressBar = false;
        bool multiplayer = false;

        // Influence races choose between the multiplayer and single-player ranking groups by
        // CanUseMultiplayer; every other race type hides both.
        if (race is InfluenceRaceData) {
            InfluenceRaceData influenceRace = race as InfluenceRaceData;
            raceGroupProgressBar.SetActive(true);
            raceGroupProgressBar.Set(influenceRace.Progress);
            if (MultiplayerController.CanUseMultiplayer()) {
                rankingGroupMultiplayer.SetActive(true);
                rankingGroup.SetActive(false);
            } else {
                rankingGroup.SetActive(true);
                rankingGroupMultiplayer.SetActive(false);
            }

            hasProgressBar = true;
        }
        else {
            rankingGroupMultiplayer.SetActive(false);
            rankingGroup.SetActive(false);
        }

        

        // Despite its name, the multiplayer flag only controls whether the requirement row is
        // shown. For modified races that row shows the race's maxRating.
        if (race is ModifiedRaceData) {
            ModifiedRaceData modifiedRace = race as ModifiedRaceData;
            raceGroupProgressBar.SetActive(true);
            raceGroupProgressBar.Set(modifiedRace.Progress);

            requirementDisplay.text = modifiedRace.maxRating.ToString();
            requirementLabelDisplay.Refresh("map_req_modified_label");

            multiplayer = true;
            hasProgressBar = true;
        }

        if (race is LimitedRaceData) {
            LimitedRaceData limitedRace = race as LimitedRaceData;
            raceGroupProgressBar.SetActive(true);
            raceGroupProgressBar.Set(limitedRace.Progress);

            // For limited races the requirement is the display name of the opponent's car, looked
            // up in CarManager by the car's id.
            requirementDisplay.text = CarManager.Instance.GetCar(limitedRace.GetOpponent().carParams.id).displayName.ToString();
            requirementLabelDisplay.Refresh("map_req_limited_label");

            multiplayer = true;
            hasProgressBar = true;
        }
        if (race is MasterRaceData) {
            MasterRaceData masterRace = race as MasterRaceData;
            raceGroupProgressBar.SetActive(true);
            raceGroupProgressBar.Set(masterRace.Progress);

            hasProgressBar = true;
        }

        raceGroupProgressBar.SetActive(hasProgressBar);
        requirementGroup.SetActive(multiplayer);

        // zone rank chooser
        // limited/modified races are stuffed into ZoneRaceData (RaceManager)/Zone Tier
        // but having rank chooser on modified/limited races is pointless
        if (race is ZoneRaceData) {
            // If the player's car is below the group's tier, only Rookie is enabled. Otherwise the
            // car's simulated quarter time is rated against Pro and then Amateur, and the highest
            // rank that is not Impossible becomes the maximum. Reassigning race here has no effect
            // on the display, since every use of race above is already done.
            ZoneRaceGroup zoneGroup = raceGroup as ZoneRaceGroup;
            rankChooser.SetActive(true);

            PlayerCar playerCar = CarManager.Instance.CurrentPlayerCar;
            if (playerCar.Data.tier < raceGroup.Tier) {
                rankChooser.SetMaxRank(ZoneRaceData.Rank.Rookie);
            }
            else {
                int playerTime = playerCar.GetSimdQuarterTime();

                race = zoneGroup.GetRace(ZoneRaceData.Rank.Pro);
                RaceDifficulty difficultyForPro = RaceManager.Instance.CalcRelativeDifficultyByTime(race.Tier, race.targetTime, playerTime);
                if (difficultyForPro == RaceDifficulty.Impossible) {
                    race = zoneGroup.GetRace(ZoneRaceData.Rank.Amateur);
                    RaceDifficulty difficultyForAmateur = RaceManager.Instance.CalcRelativeDifficultyByTime(race.Tier, race.targetTime, playerTime);

                    if (difficultyForAmateur == RaceDifficulty.Impossible) {
                        // not even amateur -> default to rookie
                        rankChooser.SetMaxRank(ZoneRaceData.Rank.Rookie);
                    }
                    else {
                        // amateur OK, but not pro -> default to amateur
                        rankChooser.SetMaxRank(ZoneRaceData.Rank.Amateur);
                    }
                }
                else {
                    rankChooser.SetMaxRank(ZoneRaceData.Rank.Pro);
                }

                // Highlights the rank stored in the zone group. This happens only on the branch
                // where difficulty was checked.
                rankChooser.SetRank(zoneGroup.Rank);
            }
        }
        else {
            rankChooser.SetActive(false);
        }
    }

    void ShowRequirementDisplay() {

    }

    void HideRequirementDisplay() {

    }

    /// <summary>
    /// Reloads through the zone group of currentTier, so the panel shows whichever race the group
    /// reports as current after its rank changes.
    /// </summary>
    public void ZoneRankChosen(ZoneRaceData.Rank rank) {
        RaceTier data = RaceManager.Instance.GetTierData(currentTier);
        ZoneRaceGroup group = data.zoneRaceGroup;

        group.SetRank(rank);
        LoadRace(group);
    }

	/// <summary>
	/// Variants without a case here leave the panel as it is.
	/// </summary>
	public void Refresh () {
        if (isLocked)
            return;
            
		RaceTier group = RaceManager.Instance.GetTierData(currentTier);

		switch (currentRaceVariant) {
		case RaceVariant.Influence:
			LoadRace(group.influenceRaceGroup);
			break;
		case RaceVariant.Zone:
			LoadRace(group.zoneRaceGroup);
			break;
		case RaceVariant.Boss:
			LoadRace(group.bossRaceGroup);
			break;
        case RaceVariant.Daily:
            LoadRace(group.dailyRaceGroup);
            break;
        case RaceVariant.Modified:
            LoadRace(group.modifiedGroup);
            break;
        case RaceVariant.Limited:
            LoadRace(group.limitedRaceGroup);
            break;
        case RaceVariant.Master:
            LoadRace(group.masterRaceGroup);
            break;
		}
	}

    void ShowRankWindowAction() {
	    // Opens the single-player ranking window for currentTier; the multiplayer method below
	    // does the same with the multiplayer window.
	    RankingWindow rankingWindow = MenuControl.instance.rankingWindow;
		rankingWindow.SetForTier(currentTier, false);
	    rankingWindow.Show();
    }

    void ShowRankWindowMultiplayerAction() {
	    var rankingWindow = MenuControl.instance.rankingWindowMultiplayer;
		rankingWindow.SetForTier(currentTier, false);
	    rankingWindow.Show();
    }
}
