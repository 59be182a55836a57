using MIVEFEN.Rater.Standard;
using UnityEngine;

/// <summary>
/// The menu's top strip: the pane, starter pack, options, profile and offerwall buttons, the fuel
/// countdown and the social tab's badge; on the menu's start it opens the windows that are due.
/// </summary>
public class MenuBar : MonoBehaviour {
    public FuelCountdownDisplay fuelCountdown;
    public GameObject starterPackButton;
    public GameObject socialBadge;
    public StarterPackWindow starterPackWindow;
    public InitialNameWindow nameWindow;
    public RaterWindow raterWindow;
    public OptionsWindow optionsWindow;
    public ProfileWindow profileWindow;

    private void Start() {
        PlayerData.ChangedEvent += RefreshFuel;
        RefreshFuel();
        if (string.IsNullOrEmpty(PlayerData.Name)) {
            nameWindow.Show();
        }
        ShowShopAfterQuit();
        ShowRaterAfterWin();
    }

    private void OnDestroy() {
        PlayerData.ChangedEvent -= RefreshFuel;
    }

    private void OnApplicationPause(bool pause) {
        if (!pause) {
            RefreshFuel();
        }
    }

    private void Update() {
        starterPackButton.SetActive(PromotionManager.Instance.HasStarterPackActive());
        socialBadge.SetActive(SocialPromotion.instance.indicatorOn);
    }

    private void RefreshFuel() {
        bool full = PlayerData.IsFuelFull();
        fuelCountdown.SetActive(!full);
        if (!full) {
            fuelCountdown.Set(FreeFuelTimer.Instance.NextRefillSeconds, FreeFuelTimer.Instance.GetRefillTime());
        }
    }

    /// <summary>
    /// A race left for the shop opens the starter pack window while an offer runs.
    /// </summary>
    private void ShowShopAfterQuit() {
        Race race = Race.current;
        if (race != null && race.quitToShop) {
            race.quitToShop = false;
            if (PromotionManager.Instance.HasStarterPackActive()) {
                starterPackWindow.ShowForCurrent();
            }
        }
    }

    /// <summary>
    /// After a won race, a player who has not answered the rater yet and has won enough of the last
    /// races is asked for a rating.
    /// </summary>
    private void ShowRaterAfterWin() {
        if (Race.current == null || !Race.current.won || Rater.Instance.Answer != RaterAnswer.None) {
            return;
        }
        int? won = GameSessionInfo.GetWonRaceCountIn(GameData.instance.raterRaceCount);
        if (won.HasValue && won.Value >= GameData.instance.raterWinCount) {
            raterWindow.Show();
        }
    }

    private void MapAction() {
        MenuControl.instance.ShowPane(PaneType.Map);
    }

    private void GarageAction() {
        MenuControl.instance.ShowPane(PaneType.Garage);
    }

    private void CustomizeAction() {
        MenuControl.instance.ShowPane(PaneType.Customize);
    }

    private void StarterPackAction() {
        GameSessionInfo.manuallyEnteredIntoStarter = true;
        starterPackWindow.ShowForCurrent();
    }

    private void OptionsAction() {
        optionsWindow.Show();
    }

    private void ProfileAction() {
        profileWindow.Show();
    }

    private void OffersAction() {
        TapjoyManager.ShowOffers();
    }
}
