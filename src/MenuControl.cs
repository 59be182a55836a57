using UnityEngine;

/// <summary>
/// The menu scene's root: its panes, the windows the map opens, and the way into a race.
/// </summary>
public class MenuControl : MonoBehaviour, IEscapeBackable {
    public static MenuControl instance;

    public GameObject[] panes;
    public MapPane mapPane;
    public RankingWindow rankingWindow;
    public RankingWindow rankingWindowMultiplayer;
    public NotificationsPromptWindow notifPromptWindow;
    public QuickUpgradesWindow quickUpgradesWindow;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// A race started from the quick upgrades window left the scene without closing it: its stages
    /// are put back here.
    /// </summary>
    void Start() {
        MultiplayerController.ConnectionStatePopup();
        CarManager.Instance.suppressAutomaticFitting = false;
        CarManager.Instance.RestorePreRaceUpgrades();
    }

    /// <summary>
    /// With reload the pane is switched off and on again, so it shows changed data. Away from the map,
    /// the back key returns to it.
    /// </summary>
    public void ShowPane(PaneType type, bool reload = false) {
        for (int i = 0; i < panes.Length; i++) {
            if (reload && i == (int)type) {
                panes[i].SetActive(false);
            }
            panes[i].SetActive(i == (int)type);
        }
        if (type == PaneType.Map) {
            EscapeButtonHandler.Deregister(this);
        } else {
            EscapeButtonHandler.Register(this);
        }
    }

    public void EscapeButtonAction() {
        ShowPane(PaneType.Map);
    }

    public void ShowUpgrades(string carId, UpgradeType upgradeType, int upgradeLevel) {
        if (quickUpgradesWindow.IsActive())
            quickUpgradesWindow.Hide();
        CarManager.Instance.CurrentPlayerCarId = carId;
        CarManager.Instance.CurrentPlayerCar.SetUsedUpgradeStage(upgradeType, upgradeLevel);
        ShowPane(PaneType.Customize, true);
    }

    /// <summary>
    /// Races the map's chosen race; a modified race whose rating limit the car exceeds opens the
    /// quick upgrades first.
    /// </summary>
    public void GoRace() {
        RaceData race = mapPane.SelectedRace;
        if (race == null) {
            return;
        }
        ModifiedRaceData modifiedRace = race as ModifiedRaceData;
        if (modifiedRace != null && CarManager.Instance.CurrentPlayerCar.GetParams().Rating > modifiedRace.maxRating) {
            quickUpgradesWindow.SetReqRating(modifiedRace.maxRating);
            quickUpgradesWindow.SetTargetTime(modifiedRace.targetTime, modifiedRace.Tier);
            quickUpgradesWindow.Show();
            return;
        }
        if (MultiplayerController.CanUseMultiplayer(race.Variant) && MultiplayerController.GoRaceMultiplayer(race)) {
            return;
        }
        GoRace(race);
    }

    /// <summary>
    /// Spends the race's fuel and loads the race scene; a daily race in its cooldown is not run. A new
    /// profile's first race is the solo tutorial race, run without the opponent.
    /// </summary>
    public void GoRace(RaceData race) {
        if (race.Variant == RaceVariant.Daily && DailyManager.Instance.CooldownSeconds > 0) {
            return;
        }
        if (!PlayerData.UnlimitedFuel && PlayerData.Fuel < race.fuelCost) {
            Popup popup = PopupManager.GetCleanPopup();
            popup.Init();
            popup.SetLabel("popup_no_fuel_label");
            popup.SetBody("popup_no_fuel");
            popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok"));
            return;
        }
        PlayerData.SpendFuel(race.fuelCost);
        bool solo = TutorialManager.Instance.Step == TutorialStep.SoloRace;
        Race.current = new Race { raceData = race, opponent = solo ? null : race.GetOpponent(), RaceVariant = solo ? RaceVariant.Tutorial : race.Variant };
        RaceLoader.LoadMap();
    }
}
