/*
 * Runs the game headless: it registers the content, loads the start scene and advances the engine
 * in 1/60 s frames through EngineHost. It plays races with pointer presses at fixed screen points
 * and prints the results to the console. Main checks fuel against the first race of tier 1 before
 * playing. If fuel is short and not unlimited, it resets the host and starts again before touching
 * anything.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part: registers the content, opens the start scene, runs frames and prints
/// what the game did.
/// </summary>
public static class Program {
    /// <summary>
    /// Each EngineHost step is one 60 Hz frame, so Run(3f) takes about 180 steps.
    /// </summary>
    private const float FrameTime = 1f / 60f;

    public static void Main(string[] args) {
        StartGame();
        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Session: " + GameSessionInfo.sessionNumber + ", music volume " + Options.MusicVolume);
        Console.WriteLine("Cars in data: " + CarManager.Instance.data.cars.Length);
        Console.WriteLine("Systems:");
        // Prints two levels of the hierarchy under the persistent anchor: each system and its
        // direct children.
        foreach (Transform system in PersistentAnchor.Get()) {
            Console.WriteLine("  " + system.name);
            foreach (Transform child in system) Console.WriteLine("    " + child.name);
        }

        RaceData race = FirstRace();
        // FirstRace is read again after the restart because the restart may change which race the
        // group offers.
        if (!PlayerData.UnlimitedFuel && PlayerData.Fuel < race.fuelCost) {
            Console.WriteLine("Fuel " + PlayerData.Fuel + " of " + race.fuelCost + " (next in " + FreeFuelTimer.Instance.NextRefillSeconds + " s): starting a new profile");
            EngineHost.Reset();
            StartGame();
            race = FirstRace();
        }
        // Taps a fixed screen point while a name window exists; the printed name shows what the
        // profile holds afterwards.
        if (UnityEngine.Object.FindObjectOfType<InitialNameWindow>() != null) {
            Tap(new Vector2(860, 240));
            Console.WriteLine("Name window skipped: " + PlayerData.Name);
        }
        PlayRace(race);
        // After a tutorial variant, the group is asked again for its current race, and that race
        // is played.
        if (Race.current.RaceVariant == RaceVariant.Tutorial) PlayRace(FirstRace());
        PrintProfile();
        EngineHost.Quit();
    }

    /// <summary>
    /// The saved profile (PlayerPrefs under Application.persistentDataPath) carries over from run to run.
    /// </summary>
    private static void StartGame() {
        GameAssets.RegisterAll();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.name);
        SceneManager.LoadScene(GameAssets.StartScene);
        // Gives the scene about three seconds of frames before Main queries it.
        Run(3f);
    }

    private static RaceData FirstRace() {
        // The current race of tier 1's influence group; PlayRace and the fuel check both rely on
        // it.
        return RaceManager.Instance.GetTierData(1).influenceRaceGroup.GetCurrentRace();
    }

    /// <summary>
    /// Starts the first race from the menu and drives it by touches: revs around the middle of the
    /// launch window, shifts in the middle of each perfect window (or at the tutorial's shift prompt, which freezes
    /// the game) and fires nitro in second gear.
    /// </summary>
    private static void PlayRace(RaceData race) {
        MenuControl.instance.GoRace(race);
        Opponent rival = Race.current.opponent;
        Console.WriteLine("Race: " + race.NameId + (rival == null ? " solo (" + Race.current.RaceVariant + ")" : " against " + rival.Name) + ", target " + race.targetTime + " ms");
        // Lets the race scene come up before RaceControl is looked up.
        Run(2f);

        RaceControl control = UnityEngine.Object.FindObjectOfType<RaceControl>();
        Car car = control.playerCar.simCar;
        car.GearShiftStartEvent += (gear, type) => Console.WriteLine((gear == 0 ? "Launch" : "Shift " + gear + "->" + (gear + 1)) + ": " + type);
        // Holds the throttle while RPM is below the middle of the launch window and releases it
        // above, one frame per touch. This stops at the start or after 1000 frames. Example: with
        // a 5000–6000 window, it presses at 5400 and releases at 5600.
        for (int i = 0; i < 1000 && control.state != RaceControl.State.Started; i++) {
            Touch(RaceAssets.Throttle, car.RPM < Middle(car));
        }
        Touch(RaceAssets.Throttle, false);
        bool nitroTapped = false;
        // Each pass steps at least one frame; a tap takes two. This bounds the race to 3000
        // passes.
        for (int i = 0; i < 3000 && control.state == RaceControl.State.Started; i++) {
            // Nitro fires once, in second gear, only when the car is not mid-shift and has nitro
            // installed.
            if (!nitroTapped && car.GearNum == 2 && !car.IsShifting && car.HasNitroInstalled) {
                nitroTapped = true;
                Tap(RaceAssets.Nitro);
                Console.WriteLine("Nitro " + (car.NitroOn ? "on" : "off") + " at " + FormatHelper.FormatTimeMillis(control.GetPlayerRaceTime(), true));
            } else if (!car.IsShifting && car.GearNum < car.MaxGear && (car.RPM >= Middle(car) || Time.timeScale == 0)) Tap(RaceAssets.GearUp);
            else Run(FrameTime);
        }
        Car opponent = control.opponentCar.simCar;
        Console.WriteLine("Finish: " + FormatHelper.FormatTimeMillis(car.FinishTime, true) + (rival == null ? "" : ", opponent " + (opponent.IsFinished ? FormatHelper.FormatTimeMillis(opponent.FinishTime, true) : "not finished")));
        // The winner is read from whether the finish display shows its win label.
        Console.WriteLine(control.ui.finishDisplay.winLabel.activeSelf ? "The player won" : "The opponent won");
        // Lets the finish screen play out before the scene and cash are printed.
        Run(4f);
        Console.WriteLine("Ends in scene: " + SceneManager.GetActiveScene().name + ", cash " + PlayerData.GetCurrency(CurrencyType.Standard));
    }

    /// <summary>
    /// Opens the profile from the menu bar and prints its rows.
    /// </summary>
    private static void PrintProfile() {
        Tap(MenuBarAssets.Profile);
        ProfileWindow profile = UnityEngine.Object.FindObjectOfType<ProfileWindow>();
        foreach (ProfileCarItem car in profile.GetComponentsInChildren<ProfileCarItem>()) {
            Console.WriteLine("Profile of " + profile.nameDisplay.text + ": " + car.nameDisplay.text + ", rating " + car.ratingDisplay.text + ", best " + car.bestTimeDisplay.text);
        }
        foreach (ProfileTierItem tier in profile.GetComponentsInChildren<ProfileTierItem>()) {
            Console.WriteLine("Tier best: quarter " + tier.quarterTimeDisplay.text + ", half " + tier.halfTimeDisplay.text);
        }
    }

    /// <summary>
    /// Integer mean of the perfect window, truncated: 6000 and 6501 give 6250.
    /// </summary>
    private static int Middle(Car car) {
        return (car.CurrentGear.perfectRPM.IntValue + car.CurrentGear.perfectMaxRPM.IntValue) / 2;
    }

    /// <summary>
    /// The step after setting the pointer lets the game see the new pointer state in that frame.
    /// </summary>
    private static void Touch(Vector2 position, bool down) {
        EngineHost.SetPointer(position, down);
        EngineHost.Step(FrameTime);
    }

    /// <summary>
    /// A press and a release on consecutive frames, two frames in all.
    /// </summary>
    private static void Tap(Vector2 position) {
        Touch(position, true);
        Touch(position, false);
    }

    private static void Run(float seconds) {
        for (float t = 0; t < seconds; t += FrameTime) EngineHost.Step(FrameTime);
    }
}
