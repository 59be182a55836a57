using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start object of the first scene: Awake creates the game's systems from their data and loads
/// the menu.
/// </summary>
public class Global : MonoBehaviour {
    public const string MenuScene = "Menu";

    /// <summary>
    /// Set while the app is paused by its own store dialog, whose pause must not count as the
    /// player leaving.
    /// </summary>
    public static bool suppressPauseEvents;

    public static bool PauseEventSuppressed() {
        return suppressPauseEvents;
    }

    private void Awake() {
        GameData.Load();
        PlayerData.Init();
        Options.Load();
        GameSessionInfo.Init();
        if (!CarManager.Instance.PlayerHasAnyCars()) CarManager.Instance.AddPlayerCar(CarManager.Instance.data.cars[0].id);
        TutorialManager.Load();

        Transform anchor = PersistentAnchor.Get();
        CreationHelper.SpawnScriptInstance<Connectivity>(anchor);
        CreationHelper.SpawnScriptInstance<AppStateEventDispatcher>(anchor);
        CreationHelper.SpawnScriptInstance<EscapeButtonHandler>(anchor);

        Notifications.Create();
        FreeFuelTimer.Create();
        DeliveryManager.Create();
        PromotionManager.Init();
        _ = MonoSingleton<StoreManager>.Instance;
        MultiplayerController.Init();
        TapjoyManager.Init();
        CreationHelper.SpawnScriptInstance<XmasKillswitchFetcher>(anchor).DownloadKillswitch();
        SceneManager.LoadScene(MenuScene);
    }
}
