/*
 * Sets up Tapjoy once per run and turns its events into game effects. Init spawns the manager on
 * the persistent anchor with a TapjoyOfferwall child, and ShowOffers forwards to that child.
 * Earned currency is added as premium currency to both the player and profile data. The view open
 * and close events mute and unmute the game while Tapjoy content is on screen.
 */
using TapjoyUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TapjoyManager : MonoBehaviour
{
    private static bool           initialized = false;
    private        bool           viewIsShowing;
    private static TapjoyOfferwall offerwall;

    /// <summary>
    /// The static flag stops repeat calls from spawning a second manager and offerwall. ShowOffers
    /// depends on offerwall, which only this method sets, so Init must run first.
    /// </summary>
    public static void Init()
    {
        if (!initialized)
        {
            TapjoyManager manager = CreationHelper.SpawnScriptInstance<TapjoyManager>( PersistentAnchor.Get() );
            offerwall   = CreationHelper.SpawnScriptInstance<TapjoyOfferwall>( manager.transform );
            initialized = true;
        }
    }

    private void Start()
    {
        // Start registers and OnDestroy deregisters the same handlers, so the static Tapjoy events
        // stop calling into this object once it is destroyed.
        RegisterEvents();
    }

    private void OnDestroy()
    {
        DeregisterEvents();
    }

    public static bool IsTapjoyEnabled()
    {
        return true;
    }

    public static void ShowOffers()
    {
        offerwall.ShowOfferwall();
    }

    private static string GetTag()
    {
        return "[TapjoyManager] ";
    }

    private void HandleOnConnectSuccess()
    {
    }

    private void HandleOnConnectFailure()
    {
    }

    private void HandleOnEarnedCurrency(string currencyName, int amount)
    {
        // The popup only appears while the active scene is named Menu, but the currency below is
        // added in every scene.
        if (CanShowPopup())
        {
            // Popup notification
            PopupManager.CreateIAPSuccessPopup( CurrencyType.Premium, amount );
        }

        // Add benjamins to player
        PlayerData.AddCurrency( CurrencyType.Premium, amount );
        ProfileData.AddPremium( amount );
    }

    private void HandleOnViewDidClose(int viewType)
    {
        viewIsShowing = false;

        Options.Mute = viewIsShowing;
    }

    private void HandleOnViewWillOpen(int viewType)
    {
        viewIsShowing = true;

        Options.Mute = viewIsShowing;
    }

    private void RegisterEvents()
    {
        // Callback for Tapjoy Currency
        Tapjoy.OnEarnedCurrency += HandleOnEarnedCurrency;
        Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
        Tapjoy.OnConnectFailure += HandleOnConnectFailure;
        Tapjoy.OnViewWillOpen += HandleOnViewWillOpen;
        Tapjoy.OnViewDidClose += HandleOnViewDidClose;
    }

    private void DeregisterEvents()
    {
        Tapjoy.OnEarnedCurrency -= HandleOnEarnedCurrency;
        Tapjoy.OnConnectSuccess -= HandleOnConnectSuccess;
        Tapjoy.OnConnectFailure -= HandleOnConnectFailure;
        Tapjoy.OnViewWillOpen -= HandleOnViewWillOpen;
        Tapjoy.OnViewDidClose -= HandleOnViewDidClose;
    }

    private static bool CanShowPopup()
    {
        return SceneManager.GetActiveScene().name == "Menu";
    }
}
