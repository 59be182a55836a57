/*
 * Drives whole races through a stepped engine host and checks race state, HUD, tutorial prompts,
 * pause menu, car model, track and graphics settings against simulated input. Every test enters a
 * race through StartRace, which resets the host, optionally alters the device, loads the start
 * scene, sets the tutorial step, gives the player a car and starts the first race of tier 1's
 * influence group, then waits out the loader in WaitForRace. Input is pointer presses at fixed
 * RaceAssets positions, each followed by Frame steps, so assertions after Touch or Tap see the
 * game one or more frames later. RevToLaunch and ShiftAt are the shared drivers for launching and
 * changing gear. Static state such as PlayerData, GameSessionInfo and TutorialManager.Instance
 * carries between calls, so tests read values before an action and compare deltas after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIVEFEN.Ads;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class RaceTests {
    /// <summary>
    /// Step length in seconds used by every helper; Run counts time in these steps, so Run(2) is
    /// about 100 steps.
    /// </summary>
    const float Frame = 0.02f;

    /// <summary>
    /// The device callback runs after Reset but before assets register and the scene loads, so
    /// settings such as memory size or screen resolution are in place when the game starts;
    /// Run(0.1f) then gives about five frames for the start scene's singletons to exist before they
    /// are used.
    /// </summary>
    static RaceControl StartRace(TutorialStep step, Action device = null) {
        EngineHost.Reset();
        device?.Invoke();
        GameAssets.RegisterAll();
        SceneManager.LoadScene(GameAssets.StartScene);
        Run(0.1f);
        // The tutorial step is set before the car is added and the race starts, so the race is
        // built for that step.
        TutorialManager.Instance.Step = step;
        CarManager.Instance.AddPlayerCar("car_01");
        MenuControl.instance.GoRace(RaceManager.Instance.GetTierData(1).influenceRaceGroup.races[0].Clone());
        // One frame after GoRace lets the loader appear, which WaitForRace requires.
        EngineHost.Step(Frame);
        return WaitForRace();
    }

    static RaceControl WaitForRace() {
        // Precondition: a RaceLoader must exist and report loaded; two seconds later it must be
        // gone, and the RaceControl found in the scene is returned, which also serves restarted
        // races.
        Assert.True(RaceLoader.instance.isLoaded);
        Run(2);
        Assert.Null(RaceLoader.instance);
        return Object.FindObjectOfType<RaceControl>();
    }

    static void Run(float seconds, Func<bool> until = null) {
        // The stop condition is checked before each step, so if it already holds no step is taken;
        // otherwise the loop ends once about seconds / Frame steps have run, e.g. Run(1, cond)
        // takes at most about 50.
        for (float t = 0; t < seconds && (until == null || !until()); t += Frame) EngineHost.Step(Frame);
    }

    /// <summary>
    /// Each pointer change is followed by one step so the game sees the press or release in its own
    /// frame.
    /// </summary>
    static void Touch(Vector2 position, bool down) {
        EngineHost.SetPointer(position, down);
        EngineHost.Step(Frame);
    }

    /// <summary>
    /// Press frame, release frame and one more frame, so whatever the release triggers has run
    /// before the caller asserts.
    /// </summary>
    static void Tap(Vector2 position) {
        Touch(position, true);
        Touch(position, false);
        EngineHost.Step(Frame);
    }

    /// <summary>
    /// Escape is pressed and one frame is stepped so the back action is handled before the caller
    /// checks it.
    /// </summary>
    static void Back() {
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(Frame);
    }

    static int Middle(Car car) {
        // Integer midpoint of the current gear's perfect window; with 5001 and 6000 the sum 11001
        // divides to 5500, the fraction being dropped.
        return (car.CurrentGear.perfectRPM.IntValue + car.CurrentGear.perfectMaxRPM.IntValue) / 2;
    }

    // Revs around the middle of the launch window until GO; returns the countdown's sprites.
    static List<string> RevToLaunch(RaceControl control) {
        Car car = control.playerCar.simCar;
        var shown = new List<string>();
        // Capped at 1000 iterations (about 20 seconds) so a race that never starts still ends the
        // loop; the throttle is held only while RPM is below Middle, which keeps RPM hovering at
        // the window's midpoint.
        for (int i = 0; i < 1000 && control.state != RaceControl.State.Started; i++) {
            Touch(RaceAssets.Throttle, car.RPM < Middle(car));
            // The sprite can be missing between countdown steps; each name is recorded once, in
            // order of first appearance, so a sprite shown over many frames appears once.
            string sprite = control.ui.countdown.display.sprite ? control.ui.countdown.display.sprite.name : null;
            if (sprite != null && !shown.Contains(sprite)) shown.Add(sprite);
        }
        // Released after GO so the caller continues from a released throttle.
        Touch(RaceAssets.Throttle, false);
        return shown;
    }

    // Steps until the RPM reaches the given point in the current gear, then taps gear up.
    static void ShiftAt(RaceControl control, Func<Car, int> point) {
        Car car = control.playerCar.simCar;
        // Stops early once the race leaves Started; otherwise waits until no shift is in progress
        // and RPM reaches the point (&& binds before ||). After 10 seconds without that, it goes
        // on anyway.
        Run(10, () => control.state != RaceControl.State.Started || !car.IsShifting && car.RPM >= point(car));
        // The tap is skipped after the race ends, so loops calling ShiftAt until the state changes
        // do nothing extra.
        if (control.state == RaceControl.State.Started) Tap(RaceAssets.GearUp);
    }

    [Fact]
    public void RaceRunsFromThrottleToFinishAndBackToMenu() {
        RaceControl control = StartRace(TutorialStep.Done);
        RaceUI ui = control.ui;
        RaceClock clock = ui.clock;
        Car car = control.playerCar.simCar;
        // Currency and win/loss counts are read before the race so the result can be checked as
        // deltas.
        int cash = PlayerData.GetCurrency(CurrencyType.Standard), wins = GameSessionInfo.totalWinCount, losses = GameSessionInfo.totalLoseCount;
        Assert.Equal(RaceControl.State.NotStarted, control.state);

        Touch(RaceAssets.Throttle, true);
        // An extra step after pressing is needed before the state reads Revving.
        EngineHost.Step(Frame);
        Assert.Equal(RaceControl.State.Revving, control.state);
        Assert.Equal(new[] { "3", "2", "1", "GO" }, RevToLaunch(control));
        Assert.Equal(1, car.GearNum);
        Assert.True(car.HadPerfectStart());
        Assert.Equal("1", clock.gearDisplay.text);

        // Waits until a shift now would rate Perfect, the moment the glow and shift bar are
        // checked.
        Run(10, () => car.CurrentPotentialShiftType == Car.ShiftType.Perfect);
        Assert.True(control.GetTotalRaceTime() > 0);
        Assert.Equal("shift_glow2", ui.gearUp.glowUnderlay.sprite.name);
        Assert.NotEqual(clock.arrowMinAngle, clock.arrow.localEulerAngles.z);
        // The third speed display holds the last digit of the speed, e.g. 137 shows "7".
        Assert.Equal((car.DisplaySpeed % 10).ToString(), clock.speedDisplays[2].text);
        Assert.InRange(clock.shiftBar.points[1], 0.1f, 0.99f);
        Tap(RaceAssets.GearUp);
        Assert.Equal(2, car.GearNum);
        Assert.True(clock.shiftDisplay.perfect.activeSelf);
        Assert.Equal("2", clock.gearDisplay.text);

        Tap(RaceAssets.Nitro);
        Assert.True(car.NitroOn);
        Assert.True(ui.nitroClock.nitroGlow.activeSelf);
        // Tank level is read before half a second of nitro so its drop can be seen.
        float tank = ui.nitroClock.nitroBar.points[1];
        Run(0.5f);
        Assert.True(ui.nitroClock.nitroBar.points[1] < tank);
        Assert.True(ui.playerProgressBar.indicator.localPosition.x > ui.playerProgressBar.start);
        Assert.True(ui.opponentProgressBar.indicator.localPosition.x > ui.opponentProgressBar.start);
        Assert.Equal(FormatHelper.FormatTimeMillis(control.GetPlayerRaceTime(), true), ui.timeDisplay.text);

        while (control.state == RaceControl.State.Started) ShiftAt(control, Middle);
        Car opponent = control.opponentCar.simCar;
        Assert.True(car.IsFinished);
        // The player either finished while the opponent had not, or finished no later.
        Assert.True(!opponent.IsFinished || car.FinishTime <= opponent.FinishTime);
        Assert.Equal(wins + 1, GameSessionInfo.totalWinCount);
        Assert.Equal(losses, GameSessionInfo.totalLoseCount);
        // A win pays 300 standard currency.
        Assert.Equal(cash + 300, PlayerData.GetCurrency(CurrencyType.Standard));
        Assert.True(ui.finishDisplay.winLabel.activeSelf);
        Run(3, () => Object.FindObjectOfType<RaceFinishedOverlay>() != null);
        Assert.True(Object.FindObjectOfType<RaceFinishedOverlay>().win);
        var scenes = new List<string>();
        // Subscribed only after the finish, so only the scenes loaded on the way back are
        // recorded, in order; the handler stays attached afterwards.
        SceneManager.sceneLoaded += (scene, mode) => scenes.Add(scene.name);
        Run(3);
        Assert.Equal(new[] { "IntersceneLoader", "Menu" }, scenes);
        Assert.Null(Object.FindObjectOfType<RaceFinishedOverlay>());
    }

    [Fact]
    public void RaceGoesOnPastTheOpponentsFinishUntilThePlayerLoses() {
        RaceControl control = StartRace(TutorialStep.Done);
        Car car = control.playerCar.simCar, opponent = control.opponentCar.simCar;
        Touch(RaceAssets.Throttle, true);
        RevToLaunch(control);
        // The player never shifts after launch, so the opponent is expected to finish first; the
        // race must still be Started then and only finish once the player does.
        Run(30, () => opponent.IsFinished);
        Assert.Equal(RaceControl.State.Started, control.state);
        Run(30, () => control.state == RaceControl.State.Finished);
        Assert.True(car.IsFinished && car.FinishTime > opponent.FinishTime);
        Assert.True(control.ui.finishDisplay.loseLabel.activeSelf);
    }

    [Fact]
    public void LeavingTheAppMidRaceOpensThePauseWindow() {
        RaceControl control = StartRace(TutorialStep.Done);
        // Pausing and resuming the app, then one frame, stands for leaving and returning mid-race;
        // Right on the pause window resumes.
        EngineHost.Pause(true);
        EngineHost.Pause(false);
        EngineHost.Step(Frame);
        Assert.True(control.isPaused && control.ui.pauseWindow.gameObject.activeSelf);
        Tap(RaceAssets.Right);
        Assert.False(control.isPaused || control.ui.pauseWindow.gameObject.activeSelf);
    }

    [Fact]
    public void PauseMenuResumesRestartsRefillsAndQuits() {
        RaceControl control = StartRace(TutorialStep.Done);
        RacePauseWindow window = control.ui.pauseWindow;
        Tap(RaceAssets.PauseButton);
        Assert.True(control.isPaused && window.gameObject.activeSelf);
        // Pausing stops time; Back closes the window and restores a scale of 1.
        Assert.Equal(0, Time.timeScale);
        Back();
        Assert.False(control.isPaused || window.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);

        // Back reopens the pause window; Center asks to confirm a restart and Left cancels back to
        // the main group.
        Back();
        Tap(RaceAssets.Center);
        Assert.True(window.confirmRestartGroup.activeSelf);
        Tap(RaceAssets.Left);
        Assert.True(window.mainGroup.activeSelf);

        // With an empty tank the restart leads to the fuel group, and no free fuel is offered
        // while no video is ready; Right leads to the shop confirmation and Left backs out.
        PlayerData.SpendFuel(PlayerData.MaxFuel);
        Tap(RaceAssets.Center);
        Assert.True(window.fuelGroup.activeSelf);
        Assert.False(window.freeFuelbutton.activeSelf);
        Tap(RaceAssets.Right);
        Assert.True(window.confirmShopGroup.activeSelf);
        Tap(RaceAssets.Left);
        // Exactly the full refill cost is granted, so after the refill premium currency is back at
        // 0 and the restart confirmation opens with a full tank.
        PlayerData.AddCurrency(CurrencyType.Premium, GameData.instance.mechanic.fullRefillCost);
        Tap(RaceAssets.Right);
        Assert.True(window.confirmRestartGroup.activeSelf && PlayerData.IsFuelFull());
        Assert.Equal(0, PlayerData.GetCurrency(CurrencyType.Premium));

        Tap(RaceAssets.Left);
        PlayerData.SpendFuel(PlayerData.MaxFuel);
        Tap(RaceAssets.Center);
        Tap(RaceAssets.Left);
        Assert.True(window.fuelGroup.activeSelf);
        Assert.False(PlayerData.FuelTankExtension);

        // With a video ready the free fuel button shows; when no video is ready a tap on Center
        // opens the no-video group, and Back returns to the fuel group.
        Tap(RaceAssets.Below);
        AdManager.Instance.SetVideoReady(true);
        Tap(RaceAssets.Center);
        Assert.True(window.freeFuelbutton.activeSelf);
        AdManager.Instance.SetVideoReady(false);
        Tap(RaceAssets.Center);
        Assert.True(window.noVidGroup.activeSelf);
        Back();
        Assert.True(window.fuelGroup.activeSelf);
        Tap(RaceAssets.Center);
        Tap(RaceAssets.Center);
        Assert.True(window.fuelGroup.activeSelf);
        // Watching with a video ready grants one unit of fuel and opens the restart confirmation.
        AdManager.Instance.SetVideoReady(true);
        Tap(RaceAssets.Center);
        Assert.True(window.confirmRestartGroup.activeSelf);
        Assert.Equal(1, (int)PlayerData.Fuel);

        // Kept to check that the restart reuses the same Race; confirming spends the fuel,
        // restores time and builds a new RaceControl.
        Race race = Race.current;
        Tap(RaceAssets.Right);
        Assert.Equal(0, (int)PlayerData.Fuel);
        Assert.Equal(1, Time.timeScale);
        RaceControl restarted = WaitForRace();
        Assert.NotSame(control, restarted);
        Assert.Same(race, Race.current);
        control = restarted;
        Assert.False(control.isPaused);

        // In a multiplayer race Back does not pause and shows the no-pause notice; the static flag
        // is reset afterwards so later tests race offline.
        MultiplayerController.IsInMultiplayerRace = true;
        Back();
        Assert.False(control.isPaused);
        Assert.True(control.ui.noPause.activeSelf);
        MultiplayerController.IsInMultiplayerRace = false;

        // Pause then Left forfeits: one more loss is counted and the Menu scene is active within
        // three seconds.
        int losses = GameSessionInfo.totalLoseCount;
        Tap(RaceAssets.PauseButton);
        Tap(RaceAssets.Left);
        Assert.True(Race.current.forfeited);
        Assert.Equal(losses + 1, GameSessionInfo.totalLoseCount);
        Run(3);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TutorialPromptsGuideTheFirstRaces() {
        // The solo tutorial race uses the Tutorial variant and hides the pause button and the
        // opponent car.
        RaceControl control = StartRace(TutorialStep.SoloRace);
        RaceTutorialElements tutorial = control.ui.GetComponentInChildren<RaceTutorialElements>();
        Car car = control.playerCar.simCar;
        Assert.True(tutorial.rev.activeSelf);
        Assert.Equal(RaceVariant.Tutorial, Race.current.RaceVariant);
        Assert.False(control.ui.pauseButton.activeSelf || control.opponentCar.gameObject.activeSelf);
        Touch(RaceAssets.Throttle, true);
        // Revving until the countdown plays must bring RPM into the Perfect range and hide the rev
        // prompt.
        Run(5, () => control.ui.countdown.IsPlaying());
        Assert.Equal(Car.ShiftType.Perfect, car.CurrentPotentialShiftType);
        Assert.False(tutorial.rev.activeSelf);
        RevToLaunch(control);
        Assert.True(car.HadPerfectStart());

        // Time freezes at the shift prompt; the gear-up tap resumes it.
        Run(10, () => Time.timeScale == 0);
        Assert.True(tutorial.shift.activeSelf);
        Assert.Equal(Car.ShiftType.Perfect, car.CurrentPotentialShiftType);
        Tap(RaceAssets.GearUp);
        Assert.Equal(1, Time.timeScale);
        Assert.False(tutorial.shift.activeSelf);
        // Two shifts tapped as soon as the previous shift ends each show the too-fast prompt and
        // freeze time; Center dismisses it.
        for (int fail = 1; fail <= 2; fail++) {
            Run(1, () => !car.IsShifting);
            Tap(RaceAssets.GearUp);
            Run(0.3f);
            Assert.True(tutorial.tooFastTap.activeSelf);
            Assert.Equal(0, Time.timeScale);
            Tap(RaceAssets.Center);
            Assert.False(tutorial.tooFastTap.activeSelf);
        }
        // A third such shift brings the restart popup instead, and Below restarts the race with
        // its prompts and without the opponent.
        Run(1, () => !car.IsShifting);
        Tap(RaceAssets.GearUp);
        Run(0.3f);
        Assert.True(tutorial.tutorialRestartPopup.activeSelf);
        Tap(RaceAssets.Below);
        control = WaitForRace();
        Assert.True(control.ui.GetComponentInChildren<RaceTutorialElements>().rev.activeSelf);
        Assert.False(control.opponentCar.gameObject.activeSelf);
        RevToLaunch(control);
        Run(10, () => Time.timeScale == 0);
        Tap(RaceAssets.GearUp);
        while (control.state == RaceControl.State.Started) ShiftAt(control, Middle);
        Assert.True(control.ui.finishDisplay.winLabel.activeSelf);
        Assert.Equal(TutorialStep.InitialOpponentRace, TutorialManager.Instance.Step);

        control = StartRace(TutorialStep.InitialOpponentRace);
        tutorial = control.ui.GetComponentInChildren<RaceTutorialElements>();
        car = control.playerCar.simCar;
        Assert.True(tutorial.perfectEssential.activeSelf);
        // Keeping the throttle down through the countdown instead of hovering at Middle fails the
        // perfect start: the popup freezes time, one failure is counted and the car stays in gear
        // 0.
        Touch(RaceAssets.Throttle, true);
        Run(5, () => Time.timeScale == 0);
        Assert.True(tutorial.tutorialRestartPopup.activeSelf);
        Assert.Equal(1, TutorialManager.Instance.timesFailedPerfectStart);
        Assert.Equal(0, car.GearNum);
        Touch(RaceAssets.Throttle, false);
        // Below dismisses the popup and plays the countdown again.
        Tap(RaceAssets.Below);
        Assert.False(tutorial.tutorialRestartPopup.activeSelf);
        Assert.True(control.ui.countdown.IsPlaying());
        RevToLaunch(control);
        Assert.True(car.HadPerfectStart());

        // Not shifting after launch until the reminder shows leaves the shift rated Late.
        Run(10, () => tutorial.gearShiftReminder.activeSelf);
        Assert.Equal(Car.ShiftType.Late, car.CurrentPotentialShiftType);
        Tap(RaceAssets.GearUp);
        Run(1, () => !car.IsShifting);
        Assert.False(tutorial.gearShiftReminder.activeSelf);
        // The next midpoint shift reaches third gear and the nitro prompt freezes time; gear-up is
        // ignored while it shows, and nitro resumes time and records NitroUsed.
        ShiftAt(control, Middle);
        Assert.Equal(3, car.GearNum);
        Assert.True(tutorial.nitro.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Tap(RaceAssets.GearUp);
        Assert.Equal(3, car.GearNum);
        Tap(RaceAssets.Nitro);
        Assert.True(car.NitroOn);
        Assert.False(tutorial.nitro.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains(TutorialEvent.NitroUsed, TutorialManager.Instance.completedEvents);
    }

    [Fact]
    public void CarModelAnimatesSoundsAndFeedsStreaks() {
        // A fresh AchievementManager so the streak counts begin from their defaults.
        AchievementManager.Instance = new AchievementManager();
        RaceControl control = StartRace(TutorialStep.Done);
        CarHolder holder = control.playerCar;
        CarModel model = holder.GetComponentInChildren<CarModel>();
        Assert.NotNull(model.animData);
        Assert.True(model.shadowInGame.activeSelf);
        CarModel opponent = control.opponentCar.GetComponentInChildren<CarModel>();
        // The opponent's body and wheel render queues are the player's plus 40.
        Assert.Equal(new[] { model.colorableRenderers[0].material.renderQueue, CarMaterialHolder.Instance.wheelsInGame.renderQueue }.Select(q => q + 40),
            new[] { opponent.colorableRenderers[0].material.renderQueue, opponent.wheelRenderers[0].material.renderQueue });
        // Idle pitch is read before half a second of throttle so the rise can be checked, along
        // with body tilt.
        float idlePitch = holder.carAudio.engine.pitch;
        Touch(RaceAssets.Throttle, true);
        Run(0.5f);
        Assert.True(holder.carAudio.engine.pitch > idlePitch);
        Assert.NotEqual(0, model.bodyGroup.localEulerAngles.x);

        RevToLaunch(control);
        // The perfect start counts one start in the streak.
        Assert.Equal(1, AchievementManager.Instance.startStreak);
        // Wheel rotation, rim blur alpha and body height are read and must change within 0.2
        // seconds of driving.
        Quaternion wheel = model.frontWheelL.localRotation;
        float bodyY = model.bodyGroup.localPosition.y;
        Run(0.2f);
        Assert.NotEqual(wheel, model.frontWheelL.localRotation);
        Assert.True(model.blurRimR.material.color.a > 0);
        Assert.NotEqual(bodyY, model.bodyGroup.localPosition.y);

        // A midpoint shift adds to the shift streak and plays the shift clip; a gear-up as soon as
        // that shift ends resets the streak to 0.
        ShiftAt(control, Middle);
        Assert.Equal(1, AchievementManager.Instance.shiftStreak);
        Assert.Equal("shift", holder.carAudio.effects.clip.name);
        Run(1, () => !holder.IsShifting);
        Tap(RaceAssets.GearUp);
        Assert.Equal(0, AchievementManager.Instance.shiftStreak);

        // Paint colour is read before nitro; it must change while nitro runs and return once nitro
        // has ended, with flames stopped and the nitro particles' start alpha at 0.12 to three
        // decimals.
        Color paint = model.colorableRenderers[0].material.GetColor("_Color0");
        Tap(RaceAssets.Nitro);
        ParticleSystem[] flames = model.GetComponentsInChildren<ParticleSystem>();
        Assert.NotEmpty(flames);
        Assert.True(holder.nitroParticles.isPlaying && flames[0].isPlaying);
        Run(0.1f);
        Assert.NotEqual(paint, model.colorableRenderers[0].material.GetColor("_Color0"));
        Run(10, () => !holder.NitroOn);
        Run(0.1f);
        Assert.Equal(0.12f, holder.nitroParticles.main.startColor.color.a, 3);
        Assert.False(flames[0].isPlaying);
        Assert.Equal(paint, model.colorableRenderers[0].material.GetColor("_Color0"));
    }

    [Fact]
    public void TrackIsBatchedBlursAtGoAndItsTriggersPlayAsThePlayerPasses() {
        RaceControl control = StartRace(TutorialStep.Done);
        Transform track = control.roadSwapper.transform;
        Module[] modules = track.GetComponentsInChildren<Module>();
        // Ten modules, ordered from depth 900 down to 0.
        Assert.Equal(10, modules.Length);
        for (int i = 0; i < modules.Length; i++) {
            // For i = 0, z is 900 and 900 % 200 is 100, so LOD1 houses; for i = 1, z is 800, so
            // LOD0. Every module's renderers must be batched under its own module root.
            int z = 900 - 100 * i;
            Assert.Equal(new[] { (z % 200 == 0 ? "LOD0" : "LOD1") + " Houses_00" + i, "Asphalt" + z + " Asphalt" },
                modules[i].GetComponentsInChildren<MeshRenderer>().Select(r => r.name + " " + r.sharedMaterial.name));
            Assert.All(modules[i].GetComponentsInChildren<MeshRenderer>(), r => Assert.Same(modules[i].transform, r.staticBatchRootTransform));
        }
        // Twenty renderers including inactive ones, two per module.
        Assert.Equal(20, track.GetComponentsInChildren<MeshRenderer>(true).Length);
        Assert.Equal(10, track.GetComponentInChildren<ModuleExplorer>().renderersWithoutLS.Count(r => r.sharedMaterial.name == "Asphalt" && r.transform.parent.GetComponent<Module>()));
        // Details12 to Details14 are active and Details15 is not.
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(12, 4).Select(l => track.Find("Details" + l).gameObject.activeSelf));
        // On the default device the global shader LOD and fog distance are 400, against 200 and
        // 150 on a weak device.
        Assert.Equal(400, Shader.globalMaximumLOD);
        Assert.Equal(400, Shader.GetGlobalVector("_FogVector").w);

        // The road texture switches to its blurred version at GO.
        Material road = control.roadSwapper.groups[0].mat;
        Assert.Equal("asphalt", road.mainTexture.name);
        Touch(RaceAssets.Throttle, true);
        RevToLaunch(control);
        Assert.Equal("asphalt_blur", road.mainTexture.name);

        RaceAnimationTrigger[] triggers = track.GetComponentsInChildren<RaceAnimationTrigger>();
        Transform car = control.playerCar.transform;
        // The first trigger must stay idle 5 units before its place and play once the car is past
        // it.
        Run(10, () => car.position.z > RaceAssets.TriggerPlaces[0] - 5);
        Assert.False(triggers[0].animations[0].isPlaying || triggers[0].particleSystems[0].isPlaying);
        Run(2, () => car.position.z > RaceAssets.TriggerPlaces[0]);
        Assert.True(triggers[0].animations[0].isPlaying && triggers[0].particleSystems[0].isPlaying);
        Assert.False(triggers[1].particleSystems[0].isPlaying);
        while (car.position.z < RaceAssets.TriggerPlaces[1] + 2) ShiftAt(control, Middle);
        Assert.True(triggers[1].particleSystems[0].isPlaying);

        // A track as deep as a whole number of modules keeps its nearest piece.
        GameObject prefab = Resources.Load<GameObject>(RaceAssets.TrackPath);
        // House900 is moved 50 units deeper and the builder re-analyses the prefab; a fresh copy
        // must still have twenty renderers after one frame.
        prefab.transform.Find("Road/House900").localPosition += new Vector3(0, 0, 50);
        prefab.GetComponentInChildren<ModulBuilder>().AnalyzeScene();
        Transform copy = Object.Instantiate(prefab).transform;
        EngineHost.Step(Frame);
        Assert.Equal(20, copy.GetComponentsInChildren<MeshRenderer>(true).Length);
    }

    [Fact]
    public void WeakDeviceRunsLowGraphicsWithoutFlaresReflectionsOrNitroParticles() {
        // 1024 of system memory is set before the game starts, giving LOD 200, fog 150, disabled
        // flares, no town reflections, and nitro that runs without its particles.
        RaceControl control = StartRace(TutorialStep.Done, () => EngineHost.SystemMemorySize = 1024);
        CarModel model = control.playerCar.GetComponentInChildren<CarModel>();
        Assert.Equal(200, Shader.globalMaximumLOD);
        Assert.Equal(150, Shader.GetGlobalVector("_FogVector").w);
        Assert.All(model.flares, r => Assert.False(r.enabled));
        Assert.False(model.transform.Find("flare").gameObject.activeSelf);
        Assert.False(control.ui.townReflectionObjects[0].activeSelf);
        Touch(RaceAssets.Throttle, true);
        RevToLaunch(control);
        ShiftAt(control, Middle);
        Tap(RaceAssets.Nitro);
        Assert.True(control.playerCar.simCar.NitroOn);
        Assert.False(control.playerCar.nitroParticles.isPlaying);
    }

    [Fact]
    public void UIRootsFitANarrowScreenAndTheLoaderIconTurns() {
        // At 1440 by 1080 the HUD root scales to 0.75.
        RaceControl control = StartRace(TutorialStep.Done, () => Screen.SetResolution(1440, 1080, true));
        Assert.Equal(0.75f, control.ui.transform.localScale.x, 3);
        GFXLoader icon = null;
        // Keeps the first GFXLoader found after any scene load.
        SceneManager.sceneLoaded += (scene, mode) => icon = icon ?? Object.FindObjectOfType<GFXLoader>();
        // The scaled HUD's buttons lie three quarters as far from the narrow screen's centre.
        foreach (Vector2 button in new[] { RaceAssets.PauseButton, RaceAssets.Left }) Tap(new Vector2(720 + (button.x - 960) * 0.75f, button.y));
        // Half-second steps, at most ten, until the loader icon exists.
        for (int i = 0; i < 10 && !icon; i++) EngineHost.Step(0.5f);
        // The icon has turned 180 degrees in y; half a second later the Menu is active, the icon
        // is destroyed, and the menu and window roots are also scaled to 0.75.
        Assert.Equal(180, icon.transform.localEulerAngles.y, 1);
        EngineHost.Step(0.5f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(icon);
        Assert.Equal(0.75f, Object.FindObjectOfType<MenuControl>().transform.localScale.x, 3);
        Assert.Equal(0.75f, GameObject.Find(MenuAssets.WindowsRoot).transform.localScale.x, 3);
    }
}
