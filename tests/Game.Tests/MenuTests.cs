/*
 * Drives the game's menu scene through simulated launches, taps and frames, and asserts which
 * windows, saved data and scheduled notifications result. StartMenu or StartNamedMenu builds a
 * launch. The helpers then press screen points (Tap, Touch, WindowButton), advance time (Step,
 * EngineHost.Step) and look up components (Find, Popups). Relaunch starts another launch on the
 * same saved preferences, so a test can check what survives a restart. WinRace plays a whole race
 * and returns to the menu. Checks that depend on elapsed time count whole frames, so each wait is
 * rounded up to the frame size.
 */
using System;
using System.Linq;
using MIVEFEN.Localization;
using MIVEFEN.Notifications.Internal;
using MIVEFEN.Rater.Standard;
using SocialLogin;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuTests {
    /// <summary>
    /// These types go to TestSetup.NewLaunch from both StartMenu and Relaunch, so every simulated
    /// launch starts from the same set. A test that needs another type given a new launch passes it
    /// on its own, as the notifications test does with Notifications.
    /// </summary>
    static readonly Type[] LaunchStatics = { typeof(Notifications), typeof(TapjoyManager), typeof(AppStateEventDispatcher), typeof(Connectivity),
        typeof(GameServices), typeof(SocialPromotion), typeof(Race) };

    /// <summary>
    /// Builds a first launch: new statics, a reset engine host, registered assets and the start
    /// scene, then two 0.02 s frames. The menu is read only after these frames have run, and every
    /// test starts here, directly or through StartNamedMenu.
    /// </summary>
    static void StartMenu() {
        TestSetup.NewLaunch(LaunchStatics);
        EngineHost.Reset();
        GameAssets.RegisterAll();
        SceneManager.LoadScene(GameAssets.StartScene);
        EngineHost.Step(0.02f);
        EngineHost.Step(0.02f);
    }

    // The prompt is offered once a session and only while notifications are not allowed.
    static void AskAgain() {
        typeof(Notifications).GetProperty("Allowed").SetValue(null, false);
        typeof(Notifications).GetProperty("AskedAboutNotifsThisSession").SetValue(null, false);
    }

    /// <summary>
    /// Searches under the windows root with includeInactive set to true, so a hidden window is
    /// still found and a test can assert IsActive false on it. If the root object is absent,
    /// GameObject.Find returns null and the call throws.
    /// </summary>
    static T Find<T>() where T : Component {
        return GameObject.Find(MenuAssets.WindowsRoot).GetComponentInChildren<T>(true);
    }

    /// <summary>
    /// FindObjectsOfType skips inactive objects by default, so the array holds only popups that are
    /// showing. Assert.Single and Assert.Empty on it therefore count open popups.
    /// </summary>
    static Popup[] Popups() {
        return UnityEngine.Object.FindObjectsOfType<Popup>();
    }

    /// <summary>
    /// Advances in 0.1 s frames until the summed time reaches seconds, so waits round up to whole
    /// frames. Step(2.05f) runs 21 frames, which is 2.1 s, and Step(1.05f) runs 11. Float rounding
    /// in t can add one frame near an exact multiple.
    /// </summary>
    static void Step(float seconds) {
        for(float t = 0; t < seconds; t += 0.1f) {
            EngineHost.Step(0.1f);
        }
    }

    [Fact]
    public void FuelTimerRefillsCountsClosedTimeAndSchedulesNotification() {
        StartMenu();
        FreeFuelTimer timer = FreeFuelTimer.Instance;
        // A full tank has no running timer. Spending one unit starts it with a full interval of
        // about 600 s, and a refill stops it again.
        Assert.False(timer.IsRunning);
        PlayerData.SpendFuel(1);
        Assert.True(timer.IsRunning);
        Assert.InRange(timer.NextRefillSeconds, 599, 600);
        PlayerData.RefillFuel();
        Assert.False(timer.IsRunning);

        // This second launch runs on the same prefs. The FFT key holds the timer's start as
        // DateTime ticks, so moving it 999 s back and then creating the timer makes the new timer
        // credit the time the game was closed.
        StartMenu();
        PlayerData.SpendFuel(4);
        // Closed for 999 s after the timer started at fuel 1: 300 s (fast) + 600 s refill two units, 100 s go toward the third.
        PlayerPrefs.SetString("FFT", new DateTime(long.Parse(PlayerPrefs.GetString("FFT"))).AddSeconds(-999).Ticks.ToString());
        FreeFuelTimer.Create();
        // Create reads the shifted start and replaces the timer, so Instance has to be fetched
        // again.
        timer = FreeFuelTimer.Instance;
        Assert.Equal(3, (int)PlayerData.Fuel);
        Assert.True(timer.IsRunning);
        // Two units are still missing: about 500 s to the next one plus 600 s for the last gives
        // about 1100 s for a full tank. The ranges allow for time that passes while the test runs.
        Assert.InRange(timer.NextRefillSeconds, 498, 500);
        Assert.InRange(timer.GetFullRefillTime(), 1098, 1100);
        // Marking the fuel question as answered lets the pause schedule notification 3 with its
        // full-tank title.
        Notifications.Instance.MarkAskedForNotifs(Notifications.Place.Fuel, true);
        EngineHost.Pause(true);
        Assert.Contains(Notifications.Instance.Scheduled, n => n.Id == 3 && n.Title == "Your tank is full. Time to race!");
    }

    [Fact]
    public void DeliveryWindowRefusesUnpaidSkipHidesOnTimeAndShowsUpgrade() {
        StartMenu();
        DeliveryWindow window = DeliveryWindow.instance;
        bool skipped = false;
        window.Show();
        // This sets a 90 s wait with a skip price of 8. On a fresh profile's balance, SkipAction
        // shows one popup and closes the window without running the callback.
        window.SetDeliveryConfirmation(90, 8, () => skipped = true);
        Assert.Equal("8", window.skipPriceDisplay.text);
        window.SkipAction();
        Assert.False(skipped);
        Assert.Single(Popups());
        Assert.False(window.IsActive());

        window.Show();
        // A 2 s delivery closes the window by itself once Step(2.2f) has passed its end.
        window.SetDeliveryConfirmation(2, 1, null);
        Step(2.2f);
        Assert.False(window.IsActive());

        window.Show();
        window.SetForCar(CarManager.Instance.data.cars[0]);
        // The first WaitAction also opens the notifications prompt. The second one, in the same
        // session, doesn't.
        window.WaitAction();
        Assert.False(window.IsActive());
        Assert.True(MenuControl.instance.notifPromptWindow.IsActive());
        MenuControl.instance.notifPromptWindow.Hide();
        window.WaitAction();
        Assert.False(MenuControl.instance.notifPromptWindow.IsActive());

        window.Show();
        // ShowMeAction installs the delivered Nitro level 1 on the current car and opens the
        // Customize pane.
        window.SetDeliveredUpgrade(PlayerData.CurrentCarId, UpgradeType.Nitro, 1);
        window.ShowMeAction();
        Assert.Equal(1, CarManager.Instance.CurrentPlayerCar.upgradeStatuses[UpgradeType.Nitro].UsedLevel);
        Assert.True(MenuControl.instance.panes[(int)PaneType.Customize].activeSelf);
        Assert.False(window.IsActive());
    }

    /// <summary>
    /// Taps at an offset from (960, 540), so Touch(830, 300) taps (1790, 840).
    /// </summary>
    static void Touch(float x, float y) {
        Tap(new Vector2(960 + x, 540 + y));
    }

    /// <summary>
    /// Returns the name of the CarModel spawned under the showcase's spawn point, which is the car
    /// on show.
    /// </summary>
    static string ShownCar() {
        return UnityEngine.Object.FindObjectOfType<CarShowcase>().spawnPoint.GetComponentInChildren<CarModel>().name;
    }

    [Fact]
    public void DealerSellsCarsDeliveredWhenFoundDueAtLaunchOrSkipped() {
        StartNamedMenu();
        DeliveryWindow window = DeliveryWindow.instance;
        GameData.DeliveryData data = GameData.instance.delivery;
        Tap(MenuBarAssets.Garage);
        // Opening a dealer car switches the showcase to its second camera pivot and moves the
        // spawn point to the dealer position.
        Touch(830, 300);
        Assert.Equal("Car_21", ShownCar());
        CarShowcase showcase = UnityEngine.Object.FindObjectOfType<CarShowcase>();
        Assert.True(showcase.currentCameraPivot == showcase.cameraPivot2 && !showcase.cameraPivot.gameObject.activeSelf);
        Assert.Equal(showcase.dealerSpawnPosition, showcase.spawnPoint.localPosition);
        Touch(830, 150);
        Assert.Equal("Car_33", ShownCar());
        // Buying with too little money only shows a popup and starts no delivery.
        Touch(830, -150);
        Assert.Single(Popups());
        Assert.False(DeliveryManager.IsRunning);

        // After 42000 is added the purchase goes through, the balance ends at 12000, and the
        // window asks to confirm a delivery lasting data.carSeconds.
        PlayerData.AddCurrency(CurrencyType.Standard, 42000);
        Touch(830, -150);
        Assert.Equal(12000, PlayerData.GetCurrency(CurrencyType.Standard));
        Assert.True(window.confirmationGroup.activeInHierarchy);
        Assert.Equal("Delivery in " + FormatHelper.FormatSeconds(data.carSeconds), window.descriptionDisplay.text);
        // WindowButton(0, 2) taps (860, 240). It closes the delivery window, which opens the
        // notifications prompt; the same spot then answers the prompt, and the pause schedules
        // notification 6.
        Tap(WindowButton(0, 2));
        Assert.False(window.IsActive());
        Assert.True(MenuControl.instance.notifPromptWindow.IsActive());
        Tap(WindowButton(0, 2));
        EngineHost.Pause(true);
        Assert.Contains(Notifications.Instance.Scheduled, n => n.Id == 6 && n.Title == "Your new car has arrived!");
        // The pending delivery is still saved after a relaunch. Setting its end to now and saving
        // makes the next launch deliver it, add the car and show the delivered group.
        Relaunch();
        Step(1);
        Assert.Equal("car_03", PlayerData.Delivery.carId);
        PlayerData.Delivery.endTicks = DateTime.Now.Ticks;
        PlayerData.Save();
        Relaunch();
        window = DeliveryWindow.instance;
        Assert.NotNull(PlayerData.Cars.Find(c => c.carId == "car_03"));
        Assert.True(window.deliveredGroup.activeInHierarchy);
        // WindowButton(0, 1) is (960, 240). Here it selects the new car and opens Customize.
        Tap(WindowButton(0, 1));
        Assert.Equal("car_03", CarManager.Instance.CurrentPlayerCarId);
        Assert.True(MenuControl.instance.panes[(int)PaneType.Customize].activeSelf);

        Tap(MenuBarAssets.Garage);
        Touch(830, 300);
        // The purchase starts a second delivery, so the buy button hides and the delivery
        // countdown shows in its place.
        Touch(830, -150);
        GaragePane garage = UnityEngine.Object.FindObjectOfType<GaragePane>();
        Assert.False(garage.buyButton.gameObject.activeSelf);
        Assert.Equal(FormatHelper.FormatSeconds(data.carSeconds), garage.deliveryButtonGroup.timeDisplay.text);
        // Step(1.05f) runs 11 frames, or 1.1 s, so the countdown drops by exactly one second.
        Step(1.05f);
        Assert.Equal(FormatHelper.FormatSeconds(data.carSeconds - 1), garage.deliveryButtonGroup.timeDisplay.text);
        // With no gold the skip shows a popup. After exactly carSkipPrice is added,
        // WindowButton(1, 2) at (1060, 240) pays it, leaving 0. The third car is delivered at once
        // and the showcase spawn point is emptied.
        Touch(830, -260);
        EngineHost.Step(0.02f);
        Assert.Equal("You need more gold.", Popups().Last().body.text);
        PlayerData.AddCurrency(CurrencyType.Premium, data.carSkipPrice);
        Tap(WindowButton(1, 2));
        EngineHost.Step(0.02f);
        Assert.Equal(0, PlayerData.GetCurrency(CurrencyType.Premium));
        Assert.Equal(3, PlayerData.Cars.Count);
        Assert.True(window.deliveredGroup.activeInHierarchy && window.IsActive());
        Assert.False(garage.deliveryButtonGroup.gameObject.activeSelf);
        Assert.Equal(3, garage.carList.items.Count);
        Assert.Null(showcase.spawnPoint.GetComponentInChildren<CarModel>());
    }

    [Fact]
    public void StarterPackWindowLaysOutPricesAndBuysOnlyWhenPaid() {
        StartNamedMenu();
        StarterPackWindow window = Find<StarterPackWindow>();
        StarterPackData pack = PromotionManager.Instance.CurrentPack;
        Tap(MenuBarAssets.StarterPack);
        Assert.True(window.carPack.activeSelf);
        // The car pack places the second currency group at the CarFocusSlot1 position.
        Assert.Equal(window.transform.Find("CarFocusSlot1").position, window.currencyGroup2.group.transform.position);
        Assert.False(window.unlimitedFuelPack.activeSelf);
        Assert.Equal("$4.99", window.priceDisplay.text);
        Assert.Equal("-60%", window.discountDisplay.text);

        // Offline, the buy button at (1060, 240) shows a No connection popup, which (800, 240)
        // dismisses. Online but with no purchase allowed by the billing store, the offer stays
        // active and the window stays open.
        EngineHost.Reachability = NetworkReachability.NotReachable;
        Tap(WindowButton(1, 2));
        Assert.Equal("No connection", Popups().Single().label.text);
        Tap(new Vector2(800, 240));
        EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Tap(WindowButton(1, 2));
        Assert.True(PromotionManager.Instance.HasStarterPackActive() && window.IsActive());

        // Once the store allows the pack id, the same tap makes the pack's car the current car,
        // grants 50 premium, ends the offer and closes the window.
        Billing.BillingStore.AllowPurchase(pack.id);
        Tap(WindowButton(1, 2));
        Assert.False(PromotionManager.Instance.HasStarterPackActive());
        Assert.Equal(pack.carId, CarManager.Instance.CurrentPlayerCarId);
        Assert.Equal(50, PlayerData.GetCurrency(CurrencyType.Premium));
        Assert.False(window.IsActive());
    }

    [Fact]
    public void NotificationsLoadAnswersPickIdsAndRemindWeekly() {
        StartMenu();
        Notifications.Instance.MarkAskedForNotifs(Notifications.Place.Fuel, true);
        // The saved answers are written before a new launch of Notifications alone, so Create has
        // to load the three asked flags from this string. The fuel notification created before the
        // new launch is no longer scheduled afterwards.
        PlayerPrefs.SetString("Notifs", "1.1.0.1.0");
        Notifications.Instance.CreateNotification("fuelrefill", DateTime.Now.AddHours(1), "Full", "");
        TestSetup.NewLaunch(typeof(Notifications));
        Notifications.Create();
        Assert.True(Notifications.AskedAboutNotifsFuel);
        Assert.True(Notifications.AskedAboutNotifsUpgrade);
        Assert.False(Notifications.AskedAboutNotifsCar);
        Assert.Empty(Notifications.Instance.Scheduled);

        // Both upgnotif_ names map to Id 5, so these three calls leave two entries. Each name's
        // prefix also picks the entry's icon.
        Notifications.Instance.CreateNotification("upgnotif_car1", DateTime.Now.AddHours(1), "Done", "");
        Notifications.Instance.CreateNotification("upgnotif_car2", DateTime.Now.AddHours(2), "Done", "");
        Notifications.Instance.CreateNotification("carnotif_x", DateTime.Now.AddHours(2), "Car", "");
        Assert.Equal(2, Notifications.Instance.Scheduled.Count);
        Assert.Contains(Notifications.Instance.Scheduled, n => n.Id == 5 && n.IconName == "not_upgrades");
        Assert.Contains(Notifications.Instance.Scheduled, n => n.Id == 6 && n.IconName == "not_car");

        // Pausing adds reminder 7 at 17:00, seven days ahead. Both the date before the pause and
        // the date after it are accepted, in case the day changes during the test. Resuming then
        // clears every scheduled entry.
        DateTime paused = DateTime.Today;
        EngineHost.Pause(true);
        Notification reminder = Notifications.Instance.Scheduled.Single(n => n.Id == 7);
        Assert.Contains(reminder.TimeToFire, new[] { paused, DateTime.Today }.Select(d => d.AddDays(7).AddHours(17)));
        EngineHost.Pause(false);
        Assert.Empty(Notifications.Instance.Scheduled);

        // Fuel was already asked, so of these places only Car may show the prompt; Daily may not.
        AskAgain();
        Assert.False(Notifications.CanAskForNotifs(Notifications.Place.Fuel));
        Assert.True(Notifications.CanAskForNotifs(Notifications.Place.Car));
        Assert.False(Notifications.CanAskForNotifs(Notifications.Place.Daily));

        NotificationsPromptWindow prompt = Find<NotificationsPromptWindow>();
        // Closing the Car prompt records Car as asked, hides the prompt and rewrites the saved
        // string.
        prompt.ShowFor(Notifications.Place.Car);
        prompt.gameObject.SendMessage("CloseAction");
        Assert.True(Notifications.AskedAboutNotifsCar);
        Assert.False(prompt.IsActive());
        Assert.Equal("0.1.0.1.1", PlayerPrefs.GetString("Notifs"));
    }

    [Fact]
    public void NameWindowTakesLoginAndTypedNamesByTouch() {
        StartMenu();
        InitialNameWindow window = Find<InitialNameWindow>();
        Assert.Equal("Tap here to type your name", window.nameField.text);
        Assert.Equal("+ [gold] 5", window.fbButton.GetComponentInChildren<TMProLocalizedLabel>().text);
        TMProLocalizedLabel gpgsLabel = window.gPlusButton.GetComponentInChildren<TMProLocalizedLabel>();
        // WindowButton(3, 6) is (1060, 240). The first tap fails because no sign-in is allowed
        // yet; the second signs in and copies the account name into the field.
        Tap(WindowButton(3, 6));
        Assert.Equal("Log in with", gpgsLabel.text);
        Social.AllowSignIn("Ace GPG", "g1");
        Tap(WindowButton(3, 6));
        Assert.Equal("Logged in", gpgsLabel.text);
        Assert.Equal("Ace GPG", window.nameField.text);

        // WindowButton(4, 6), at (1260, 240), does the same with the social login. Its one-time
        // reward brings the premium balance to exactly GameData's login reward.
        Tap(WindowButton(4, 6));
        Assert.False(PlayerData.ReceivedRewardForFacebook);
        SocialLoginService.AllowLogin("Social Ace");
        Tap(WindowButton(4, 6));
        EngineHost.Step(0.02f);
        Assert.Equal("Social Ace", window.nameField.text);
        Assert.True(PlayerData.ReceivedRewardForFacebook);
        Assert.Equal(GameData.instance.facebookLoginReward, PlayerData.GetCurrency(CurrencyType.Premium));

        // WindowButton(0, 6) opens the touch keyboard. The field keeps its old text until the
        // keyboard closes and a frame runs; WindowButton(1, 6) then saves the name and closes the
        // window.
        Tap(WindowButton(0, 6));
        Assert.Equal("Social Ace", window.nameField.text);
        TouchScreenKeyboard.current.text = "Ace";
        TouchScreenKeyboard.current.Close();
        EngineHost.Step(0.02f);
        Assert.Equal("Ace", window.nameField.text);
        Tap(WindowButton(1, 6));
        Assert.Equal("Ace", PlayerData.Name);
        Assert.False(window.IsActive());
    }

    [Fact]
    public void TapjoyGrantsEarnedCurrencyAndMutesWhileViewShows() {
        StartMenu();
        // A second Init still leaves one TapjoyManager in the scene. With no offer content, the
        // offerwall reports that when the Offers button is tapped.
        TapjoyManager.Init();
        TapjoyManager.Init();
        EngineHost.Step(0.02f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<TapjoyManager>());
        TapjoyOfferwall offerwall = UnityEngine.Object.FindObjectOfType<TapjoyOfferwall>();
        Tap(MenuBarAssets.Offers);
        Assert.Equal("No content available for offerwall", offerwall.output);

        // Earned currency is added to the premium balance and to the earned total, and one popup
        // shows.
        Tapjoy.OnEarnedCurrency("gold", 7);
        Assert.Equal(7, PlayerData.GetCurrency(CurrencyType.Premium));
        Assert.Equal(7, ProfileData.PremiumEarned);
        Assert.Single(Popups());

        // Opening a view mutes the game and sets both volumes to zero. Closing it unmutes and
        // brings music back to 1.
        Tapjoy.OnViewWillOpen(1);
        Assert.True(Options.Mute && Options.MusicVolume == 0 && Options.SoundVolume == 0);
        Tapjoy.OnViewDidClose(1);
        Assert.False(Options.Mute);
        Assert.Equal(1f, Options.MusicVolume);
    }
    // The menu bar's controls, touched as a player would.
    static void Tap(Vector2 position) {
        // Pointer down and pointer up at the same point, each followed by a 0.02 s frame, so the
        // UI sees a press and then a release.
        EngineHost.SetPointer(position, true);
        EngineHost.Step(0.02f);
        EngineHost.SetPointer(position, false);
        EngineHost.Step(0.02f);
    }

    // A window's i-th of count buttons, laid out in a row as MenuAssets.Buttons does.
    static Vector2 WindowButton(int i, int count) {
        // Buttons sit 200 apart, centred on x 960 at y 240. WindowButton(0, 2) is (860, 240),
        // WindowButton(1, 2) is (1060, 240) and WindowButton(3, 5) is (1160, 240).
        return new Vector2(960 + i * 200 - 100 * (count - 1), 240);
    }

    static void Back() {
        // Presses Escape and runs one frame. The tests use it to close the top window or to return
        // to the map.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
    }

    static void StartNamedMenu() {
        StartMenu();
        // Sets a name and hides the name window that an unnamed profile opens on its first menu,
        // so later taps reach the menu bar.
        PlayerData.SetName("Ace");
        Find<InitialNameWindow>().Hide();
    }

    // A new process on the same save: PlayerPrefs read back from its file.
    static void Relaunch() {
        // Unlike StartMenu, this resets the engine host before the new launch of the statics, and
        // PlayerPrefs also gets a new launch.
        EngineHost.Reset();
        TestSetup.NewLaunch(LaunchStatics);
        TestSetup.NewLaunch(typeof(PlayerPrefs));
        GameAssets.RegisterAll();
        SceneManager.LoadScene(GameAssets.StartScene);
        EngineHost.Step(0.02f);
        EngineHost.Step(0.02f);
    }

    // Races from the menu (the first ranking race unless given) with perfect launch and shifts, and comes back to the menu.
    static RaceControl WinRace(RaceData race = null) {
        TutorialManager.Instance.Step = TutorialStep.Done;
        MenuControl.instance.GoRace((race ?? RaceManager.Instance.GetTierData(1).influenceRaceGroup.races[0]).Clone());
        // Step(2.1f) waits for the race to come up before RaceControl is looked up.
        Step(2.1f);
        RaceControl control = UnityEngine.Object.FindObjectOfType<RaceControl>();
        Car car = control.playerCar.simCar;
        for (int i = 0; i < 3000 && !car.IsFinished; i++) {
            // The car shifts once RPM reaches the middle of the current gear's perfect band; for
            // example, 6000 and 7000 give 6500. A shift is a GearUp press, a frame, then a release
            // and another frame.
            int middle = (car.CurrentGear.perfectRPM.IntValue + car.CurrentGear.perfectMaxRPM.IntValue) / 2;
            bool shift = control.state == RaceControl.State.Started && car.IsRaceStarted && !car.IsShifting && car.RPM >= middle;
            // When not shifting, the pointer rests on the throttle. It is pressed only before the
            // start and while RPM is under the middle, which keeps revs near the band for the
            // launch; after the start it stays released.
            EngineHost.SetPointer(shift ? RaceAssets.GearUp : RaceAssets.Throttle, shift || control.state != RaceControl.State.Started && car.RPM < middle);
            EngineHost.Step(0.02f);
            if (shift) {
                EngineHost.SetPointer(RaceAssets.GearUp, false);
                EngineHost.Step(0.02f);
            }
        }
        // The loop stops at the finish or after 3000 frames. The race must be won, and 5 s later
        // the Menu scene must be active again.
        EngineHost.SetPointer(RaceAssets.Throttle, false);
        Assert.True(Race.current.won);
        Step(5);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        return control;
    }

    [Fact]
    public void PaneButtonsSwitchPanesAndBackKeyReturnsToMap() {
        StartNamedMenu();
        GameObject[] panes = MenuControl.instance.panes;
        Tap(MenuBarAssets.Garage);
        Assert.True(panes[(int)PaneType.Garage].activeSelf);
        Assert.False(panes[(int)PaneType.Map].activeSelf);
        // Back from the garage returns to the map pane, while the bar buttons switch panes
        // directly.
        Back();
        Assert.True(panes[(int)PaneType.Map].activeSelf);
        Tap(MenuBarAssets.Customize);
        Assert.True(panes[(int)PaneType.Customize].activeSelf);
        Tap(MenuBarAssets.Map);
        Assert.True(panes[(int)PaneType.Map].activeSelf);
        Assert.False(panes[(int)PaneType.Customize].activeSelf);
    }

    [Fact]
    public void FuelCountdownShowsTimeToNextUnitUntilTankIsFull() {
        StartNamedMenu();
        FuelCountdownDisplay display = Find<FuelCountdownDisplay>();
        Assert.False(display.gameObject.activeSelf);
        // Spending four units shows a countdown just under five minutes. Step(2.05f) runs 21
        // frames, or 2.1 s, so the display then reads two seconds less.
        PlayerData.SpendFuel(4);
        Assert.True(display.gameObject.activeSelf);
        Assert.Equal("Next fuel in 4m 59s", display.display.text);
        Step(2.05f);
        Assert.Equal("Next fuel in 4m 57s", display.display.text);
        PlayerData.RefillFuel();
        Assert.False(display.gameObject.activeSelf);
    }

    [Fact]
    public void StarterPackButtonShowsWhileOfferRunsAndOpensWindow() {
        StartNamedMenu();
        StarterPackWindow window = Find<StarterPackWindow>();
        Assert.True(window.mainButton.activeSelf);
        // A pending upgrade delivery makes the delivery window show once the starter pack window
        // closes at (860, 240). Opening the pack through its button also sets
        // manuallyEnteredIntoStarter.
        DeliveryManager.StartUpgradeDelivery(CarManager.Instance.CurrentPlayerCarId, UpgradeType.Nitro, 1);
        Tap(MenuBarAssets.StarterPack);
        Assert.True(window.IsActive());
        Assert.True(window.carPack.activeSelf);
        Assert.True(GameSessionInfo.manuallyEnteredIntoStarter);
        Tap(WindowButton(0, 2));
        Assert.False(window.IsActive());
        Assert.True(DeliveryWindow.instance.IsActive());

        // An offer without an end asks before it is left; the prompt's buttons lie over the window's.
        PromotionManager.Instance.StartStarterPack("starter_fuel");
        Tap(MenuBarAssets.StarterPack);
        Assert.True(window.unlimitedFuelPack.activeSelf);
        Tap(WindowButton(0, 2));
        Assert.Equal("This offer will be gone for good.\nLeave it?", Popups().Single().body.text);
        // A tap at (1120, 240) keeps the offer and closes the question, while (800, 240) leaves
        // it. After leaving, the bar button is gone and tapping its spot opens nothing.
        Tap(new Vector2(1120, 240));
        Assert.True(window.IsActive());
        Assert.Empty(Popups());
        Tap(WindowButton(0, 2));
        Tap(new Vector2(800, 240));
        Assert.False(window.IsActive());
        Assert.False(window.mainButton.activeSelf);
        Tap(MenuBarAssets.StarterPack);
        Assert.False(window.IsActive());
    }

    [Fact]
    public void OptionsWindowTogglesSettingsOpensCreditsAndKeepsThemOnRelaunch() {
        StartNamedMenu();
        OptionsWindow options = Find<OptionsWindow>();
        Tap(MenuBarAssets.Options);
        Assert.True(options.IsActive());
        Assert.True(options.musicCheck.activeSelf);
        // WindowButton(0, 5) at (560, 240) turns music off and WindowButton(2, 5) at (960, 240)
        // turns notifications off, while sound stays on.
        Tap(WindowButton(0, 5));
        Tap(WindowButton(2, 5));
        Assert.False(Options.MusicEnabled);
        Assert.False(options.musicCheck.activeSelf);
        Assert.True(Options.SoundEnabled);
        Assert.False(Options.NotificationsEnabled);
        Assert.False(options.notificationsCheck.activeSelf);
        // While the options window shows, the Profile bar button doesn't open its window.
        Tap(MenuBarAssets.Profile);
        Assert.False(Find<ProfileWindow>().IsActive());
        // With notifications switched off, a pause schedules nothing even though the fuel question
        // was marked as asked.
        Notifications.Instance.MarkAskedForNotifs(Notifications.Place.Fuel, true);
        EngineHost.Pause(true);
        Assert.Empty(Notifications.Instance.Scheduled);
        EngineHost.Pause(false);

        CreditsWindow credits = Find<CreditsWindow>();
        // WindowButton(3, 5) opens the credits, whose roller end equals the label's height.
        // WindowButton(0, 1) returns to options, and Back closes the credits first and then the
        // options.
        Tap(WindowButton(3, 5));
        Assert.True(credits.IsActive());
        Assert.StartsWith("CREDITS\n", credits.label.text);
        Assert.True(credits.roller.end > 1 && credits.roller.end == credits.label.bounds.size.y);
        Tap(WindowButton(0, 1));
        Assert.False(credits.IsActive());
        Assert.True(options.IsActive());
        Tap(WindowButton(3, 5));
        Back();
        Assert.False(credits.IsActive());
        Back();
        Assert.False(options.IsActive());

        // Both switched-off settings survive the relaunch.
        Relaunch();
        Assert.False(Options.MusicEnabled);
        Assert.False(Options.NotificationsEnabled);
    }

    [Fact]
    public void NameWindowOpensOnFirstMenuOfUnnamedProfile() {
        StartMenu();
        InitialNameWindow window = Find<InitialNameWindow>();
        Assert.True(window.IsActive());
        // WindowButton(2, 6) at (860, 240) closes the window without a typed name, which saves
        // Player. After a relaunch the window stays shut.
        Tap(WindowButton(2, 6));
        Assert.False(window.IsActive());
        Assert.Equal("Player", PlayerData.Name);
        Relaunch();
        Assert.False(Find<InitialNameWindow>().IsActive());
    }

    [Fact]
    public void RaterOpensAfterWonRaceWhenEnoughRecentRacesWereWon() {
        StartNamedMenu();
        RaceData race = RaceManager.Instance.GetTierData(1).influenceRaceGroup.races[0];
        // One won and one lost race are logged before the race WinRace wins, and an upgrade
        // delivery due now is pending. On return, both the rater and the delivery window are
        // therefore open.
        GameSessionInfo.RaceCompleted(race, true);
        GameSessionInfo.RaceCompleted(race, false);
        DeliveryManager.StartUpgradeDelivery(CarManager.Instance.CurrentPlayerCarId, UpgradeType.Nitro, 1);
        PlayerData.Delivery.endTicks = DateTime.Now.Ticks;
        EngineHost.Pause(false);
        WinRace();
        RaterWindow rater = Find<RaterWindow>();
        Assert.True(rater.IsActive() && DeliveryWindow.instance.IsActive());
        // WindowButton(2, 3), at (1160, 240), records a High answer, shows the thanks group and
        // opens one URL. WindowButton(0, 1) then closes the rater while the delivery window stays
        // open.
        Tap(WindowButton(2, 3));
        Assert.True(rater.thanksGroup.activeSelf && DeliveryWindow.instance.IsActive());
        Assert.Equal(RaterAnswer.High, StandardRaterBase<Rater>.Instance.Answer);
        Assert.Single(EngineHost.OpenedURLs);
        Tap(WindowButton(0, 1));
        Assert.True(!rater.IsActive() && DeliveryWindow.instance.IsActive());
    }

    [Fact]
    public void SocialTabOpensAndClosesPanelAndBadgeFollowsIndicator() {
        StartNamedMenu();
        SocialPromotionWindow social = Find<SocialPromotionWindow>();
        GameObject badge = social.buttonOff.transform.Find("Badge").gameObject;
        Assert.True(badge.activeInHierarchy);
        // Opening the tab slides the panel left by its width, turns the indicator off and shows
        // one popup. Closing is tapped at the tab's shifted spot, which moves the panel back and
        // hides the badge.
        float x = social.transform.localPosition.x;
        Tap(MenuBarAssets.SocialTab);
        Assert.True(social.IsActive() && social.underlay.activeSelf);
        Assert.Equal(x - social.width, social.transform.localPosition.x);
        Assert.False(SocialPromotion.instance.indicatorOn);
        Assert.Equal("Log in and get 5 gold!", Popups().Single().body.text);
        Tap(new Vector2(800, 240));
        Assert.Empty(Popups());
        // The open panel keeps the Options button from opening its window.
        Tap(MenuBarAssets.Options);
        Assert.False(Find<OptionsWindow>().IsActive());
        Tap(MenuBarAssets.SocialTab - new Vector2(social.width, 0));
        Assert.False(social.IsActive());
        Assert.Equal(x, social.transform.localPosition.x);
        Assert.False(badge.activeSelf);

        // Offline, the tab shows No connection and the panel stays shut.
        EngineHost.Reachability = NetworkReachability.NotReachable;
        Tap(MenuBarAssets.SocialTab);
        Assert.Equal("No connection", Popups().Last().label.text);
        Tap(new Vector2(800, 240));
        Assert.False(social.IsActive());
    }

    [Fact]
    public void ProfileShowsBestTimesRecordedByRaceAndReportedToTierBoard() {
        StartNamedMenu();
        // Signing in and authenticating first lets the won race report its time to the
        // tier1_best_time board.
        Social.AllowSignIn("Ace", "ace");
        GameServices.AuthenticatePlayer(false);
        int time = WinRace().GetPlayerRaceTime();
        string shown = FormatHelper.FormatTimeMillis(time, true);
        Tap(MenuBarAssets.Profile);
        ProfileWindow window = Find<ProfileWindow>();
        Assert.True(window.IsActive());
        Assert.Equal("Ace", window.nameDisplay.text);
        ProfileCarItem car = window.GetComponentsInChildren<ProfileCarItem>().Single();
        Assert.Equal(CarManager.Instance.CurrentPlayerCarData.displayName, car.nameDisplay.text);
        Assert.Equal(shown, car.bestTimeDisplay.text);
        ProfileTierItem tier = window.GetComponentsInChildren<ProfileTierItem>().Single();
        Assert.Equal(shown, tier.quarterTimeDisplay.text);
        // After a single race only the quarter-mile time exists, so the half-mile slot shows a
        // dash.
        Assert.Equal("-", tier.halfTimeDisplay.text);
        long reported = 0;
        GameServices.GetPlayerScore("tier1_best_time", data => reported = data.PlayerScore.value);
        Assert.Equal(time, reported);
        Back();
        // The second race, from the daily group, is a half-mile race. It fills halfTimeDisplay and
        // the half-mile board, while the car's best time keeps the quarter-mile value.
        int halfTime = WinRace(RaceManager.Instance.GetTierData(1).dailyRaceGroup.races[1]).GetPlayerRaceTime();
        Tap(MenuBarAssets.Profile);
        window = Find<ProfileWindow>();
        Assert.Equal(FormatHelper.FormatTimeMillis(halfTime, true), window.GetComponentsInChildren<ProfileTierItem>().Single().halfTimeDisplay.text);
        Assert.Equal(shown, window.GetComponentsInChildren<ProfileCarItem>().Single().bestTimeDisplay.text);
        GameServices.GetPlayerScore("tier1_best_time_half_mile", data => reported = data.PlayerScore.value);
        Assert.Equal(halfTime, reported);

        // A slower time doesn't replace the tier best, and the half-mile best is still read after
        // a relaunch.
        ProfileData.RecordRaceTime(RaceManager.Instance.GetTierData(1).influenceRaceGroup.races[0], PlayerData.CurrentCarId, time + 1);
        Assert.Equal(time, ProfileData.GetTierBestTime(1, RaceDistance.Quarter));
        Back();
        Assert.False(window.IsActive());
        Relaunch();
        Assert.Equal(halfTime, ProfileData.GetTierBestTime(1, RaceDistance.Half));
    }

    [Fact]
    public void PauseMenuShopOpensStarterPackWindowBackInMenu() {
        StartNamedMenu();
        TutorialManager.Instance.Step = TutorialStep.Done;
        MenuControl.instance.GoRace(RaceManager.Instance.GetTierData(1).influenceRaceGroup.races[0].Clone());
        Step(2.1f);
        // The race is started directly, then the tank is emptied before the pause button and three
        // further spots are tapped. Five seconds later the Menu scene is back with the starter
        // pack window open.
        PlayerData.SpendFuel(PlayerData.MaxFuel);
        foreach (Vector2 button in new[] { RaceAssets.PauseButton, RaceAssets.Center, RaceAssets.Right, RaceAssets.Right }) Tap(button);
        Step(5);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(Find<StarterPackWindow>().IsActive());
    }

    [Fact]
    public void QuitAndPauseSaveSessionCountAndFuelTimerForRelaunch() {
        StartNamedMenu();
        PlayerData.SpendFuel(1);
        // Quitting and relaunching counts session 2 and restores the running fuel timer. A pause
        // before the next relaunch counts session 3, so a pause saves the count as well.
        EngineHost.Quit();
        Relaunch();
        Assert.Equal(2, GameSessionInfo.sessionNumber);
        Assert.True(FreeFuelTimer.Instance.IsRunning);
        EngineHost.Pause(true);
        Relaunch();
        Assert.Equal(3, GameSessionInfo.sessionNumber);
    }
}
