/*
 * The state goes from NotStarted to Revving (StartRace or CountdownStarted), then to Started once
 * totalTime reaches zero, then to Finished in CheckFinish. totalTime is a shared millisecond clock
 * that the countdown seeds with a negative value. GO is applied in LateUpdate and not in Update,
 * so the countdown display has finished first. The scene's UI calls the public entry points, and a
 * rewarded-video handler is subscribed in Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using DG.Tweening;
using MIVEFEN.Ads;
using UnityEngine;

/// <summary>
/// Runs a race in the race scene: sets both cars up from Race.current, plays the intro cameras once
/// the loader is gone, counts down from the first throttle, steps both cars, ends the race when the
/// player covers the distance, records the result and hands over to RaceFinishedOverlay.
/// </summary>
public class RaceControl : MonoBehaviour {
    public enum State { NotStarted, Revving, Started, Finished }

    public class Racer {
        /// <summary>
        /// Copied from the simulated car's Progress each frame in Step.
        /// </summary>
        public float progress;
    }

    public RaceUI ui;
    public CarHolder playerCar;
    public CarHolder opponentCar;
    public RoadTextureSwapper roadSwapper;
    public ShaderGlobalVariableSetter shaderGlobals;

    public Transform raceCamera;
    public Vector3 introCameraOffset = new Vector3(6, 2, 12);
    public Vector3 raceCameraOffset = new Vector3(0, 3, -8);
    public float introCameraTime = 3f;
    /// <summary>
    /// Converts simulated metres into scene units when the car models are placed.
    /// </summary>
    public float unitsPerMetre = 1f;
    /// <summary>
    /// Countdown length in ms; CountdownStarted sets totalTime to its negative, so zero marks GO.
    /// </summary>
    public int countdownTime = 3000;
    public float overlayDelay = 1.5f;

    public State state;
    public Racer player = new Racer();
    public Racer opponent = new Racer();
    public bool isPaused;

    private Race race;
    private bool introStarted;
    private bool counting;
    private float totalTime;
    private Vector3 cameraOffset;
    private Tweener introTween;

    private void Awake() {
        race = Race.current;
        // Set from the race data here and reset to false in OnDestroy.
        MultiplayerController.IsInMultiplayerRace = race.IsMultiplayer;
        AdManager.RewardedVideoClosedEvent += VideoClosed;
        // Picks the shader quality entry that matches the device setting; FindIndex gives -1 when
        // none matches.
        if (shaderGlobals) shaderGlobals.selectedQualityNo = System.Array.FindIndex(shaderGlobals.availableQualities, s => s.quality == Device.GraphicsQuality);
    }

    /// <summary>
    /// A rewarded video watched from the pause window pays the race's fuel.
    /// </summary>
    private void VideoClosed(bool rewardEarned) {
        if (rewardEarned && isPaused) PlayerData.AddFuel(race.raceData.fuelCost);
    }

    private void Start() {
        RaceData data = race.raceData;
        PlayerCar playerData = CarManager.Instance.CurrentPlayerCar;
        SetupCar(playerCar, playerData.GetParams(), 100, 100, playerData.currentColorId,
            CarManager.Instance.GetDecalColor(playerData.currentDecalColorId));
        if (race.opponent != null) {
            // An opponent whose multiplier is 0 or less races at 100 percent engine.
            int engineMult = race.opponent.baseEngineMultPercent > 0 ? race.opponent.baseEngineMultPercent : 100;
            // The race's difficulty rating is passed as the opponent's AI skill, and its decal
            // color is picked at random.
            SetupCar(opponentCar, race.opponent.carParams, engineMult, data.DifficultyRating, race.opponent.carParams.colorId,
                CarManager.Instance.GetDecalColor(Random.Range(0, CarManager.Instance.data.decalColors.Length)));
            opponentCar.SetupForAI();
        } else {
            // A hidden opponent car is skipped by Step, Go and CheckFinish, which all test
            // activeSelf.
            opponentCar.gameObject.SetActive(false);
        }
        ui.SetCar(playerCar);
        ui.SetForRaceState(State.NotStarted);
        ui.SetSkipColliderActive(false);
        cameraOffset = introCameraOffset;
    }

    private void SetupCar(CarHolder holder, CarParams carParams, int engineMult, int aiSkill, int colorId, Color decalColor) {
        CarData carData = CarManager.Instance.GetCar(carParams.id);
        string decalId = carParams.decalId;
        // "random" picks one of the car's decals; a car with no decals keeps the literal id.
        if (decalId == "random" && carData.decals.Length > 0) decalId = carData.decals[Random.Range(0, carData.decals.Length)].decalId;
        // A negative id picks a random color; Max(1, …) keeps the range non-empty, so a car with
        // no colors gets 0.
        if (colorId < 0) colorId = Random.Range(0, Mathf.Max(1, carData.colors.Length));
        holder.tier = carData.tier;
        holder.SetSimCar(new Car(carParams, race.raceData.distance, engineMult, aiSkill));
        holder.SpawnModel(carData.id, carData.modelId);
        holder.SetupModel(colorId, decalId, race.raceData.Tier, carData.tier, decalColor);
        if (carData.HasPartGroups()) holder.SetupModelPartGroups(carData.id, carParams.partGroupId ?? carData.GetDefaultPartGroupId());
        holder.SetupAudio(carParams.upgrades[(int)UpgradeType.Nitro]);
        holder.SetPosition(0);
    }

    private void Update() {
        if (!introStarted) {
            // The intro waits while the loading screen exists; RaceLoader clears its instance when
            // it hides.
            if (RaceLoader.instance != null) return;
            StartIntro();
        }
        // The clock stops at the finish, so afterwards it holds the ms from GO to that frame.
        if (counting && state != State.Finished) totalTime += Time.deltaTime * 1000f;
        // Revving ends with the countdown's time, before the tutorial's wait for the perfect window
        // could start the countdown again.
        if (state == State.Revving && counting && totalTime >= 0) state = State.Started;

        // Cars are stepped every frame, before GO too; at timeScale 0 deltaTime is 0, so a pause
        // freezes them.
        Step(player, playerCar);
        Step(opponent, opponentCar);
        if (state == State.Started) CheckFinish();
    }

    private void Step(Racer racer, CarHolder holder) {
        if (!holder.gameObject.activeSelf) return;
        Car car = holder.simCar;
        car.Advance(Time.deltaTime);
        racer.progress = car.Progress;
        holder.SetPosition(car.Distance.ToFloat() * unitsPerMetre);
    }

    private void LateUpdate() {
        // GO comes after the countdown has shown its last group, so the launch the tutorial judged
        // is the one the car gets; a frozen game holds it.
        if (state == State.Started && !playerCar.simCar.IsRaceStarted && !ui.countdown.IsPlaying() && Time.timeScale > 0) Go();
        // The camera follows the player car at the current offset, which the intro tween animates.
        if (raceCamera) raceCamera.position = playerCar.transform.position + cameraOffset;
    }

    private void StartIntro() {
        introStarted = true;
        ui.FadeFromBlack();
        ui.SetSkipColliderActive(true);
        // With -1 loops in Yoyo mode the camera swings between the intro and race offsets until
        // SkipIntroCameras kills the tween.
        introTween = DOTween.To(() => cameraOffset, v => cameraOffset = v, raceCameraOffset, introCameraTime)
            .SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    public void SkipIntroCameras() {
        // After the kill the offset snaps to the race view, so the camera stays there.
        if (introTween != null && introTween.IsActive()) introTween.Kill();
        introTween = null;
        cameraOffset = raceCameraOffset;
        ui.SetSkipColliderActive(false);
    }

    public void StartRace() {
        state = State.Revving;
        ui.SetForRaceState(state);
    }

    public void CountdownStarted() {
        state = State.Revving;
        counting = true;
        // With countdownTime 3000, totalTime starts at -3000 and reaches 0 three seconds later,
        // when Update moves to Started.
        totalTime = -countdownTime;
    }

    public void CountdownAlmostFinished() {
        // The camera settles into the race view before GO.
        SkipIntroCameras();
    }

    private void Go() {
        // Both active cars start in the same frame.
        foreach (CarHolder holder in new[] { playerCar, opponentCar }) {
            if (!holder.gameObject.activeSelf) continue;
            holder.simCar.StartRace();
            holder.RaceStarted();
        }
        if (roadSwapper) roadSwapper.SwapTexture();
        ui.SetForRaceState(state);
    }

    /// <summary>
    /// The race ends when the player crosses the line; the player won unless the opponent crossed sooner.
    /// </summary>
    private void CheckFinish() {
        Car playerSim = playerCar.simCar;
        if (!playerSim.IsFinished) return;
        Car opponentSim = opponentCar.gameObject.activeSelf ? opponentCar.simCar : null;
        // Player at 12500 ms and opponent at 12600 gives a win; a tie goes to the player, and an
        // absent or unfinished opponent also means a win.
        Finish(opponentSim == null || !opponentSim.IsFinished || playerSim.FinishTime <= opponentSim.FinishTime);
    }

    private void Finish(bool playerWon) {
        state = State.Finished;
        race.won = playerWon;
        ui.SetForRaceState(state);
        ui.RaceWillEnd();
        ui.SetForFinished(playerWon);
        ui.SetInputActive(false);
        // The player's car is finished here, so this is its finish time.
        ui.finishDisplay.Show(playerWon, GetPlayerRaceTime());

        RaceData data = race.raceData;
        GameSessionInfo.RaceCompleted(data, playerWon);
        RaceManager.Instance.RaceFinished(data, playerWon);
        TutorialManager.Instance.RaceFinished(race.RaceVariant, playerWon);
        // ProfileData keeps this time only where it beats the stored best.
        ProfileData.RecordRaceTime(data, CarManager.Instance.CurrentPlayerCarId, GetPlayerRaceTime());
        if (playerWon) {
            PlayerData.AddCurrency(CurrencyType.Standard, data.winReward.Cash);
            PlayerData.AddCurrency(CurrencyType.Premium, data.winReward.PremiumCurrency);
        }
        if (IsMultiplayerRace()) MultiplayerPlayerData.MarkOpponentAsUsed(race.opponent);
        Analytics.ReportEvent("race_finished", new Dictionary<string, object> {
            { "variant", race.RaceVariant.ToString() }, { "tier", data.Tier }, { "won", playerWon }, { "time", GetPlayerRaceTime() },
            { "perfect_start", playerCar.HadPerfectStart() }, { "perfect_shifts", playerCar.GetPerfectShiftCount() },
            { "early_shifts", playerCar.GetEarlyShiftCount() }, { "late_shifts", playerCar.GetLateShiftCount() }
        });

        RaceFinishedOverlay overlay = RaceFinishedOverlay.Create(race.RaceVariant == RaceVariant.Daily);
        if (playerWon) overlay.PlayForWin(null, overlayDelay);
        else overlay.PlayForLoss(null, overlayDelay);
    }

    public bool IsOldMultiplayerRace() {
        return race.RaceVariant == RaceVariant.Versus;
    }

    public bool IsMultiplayerRace() {
        return MultiplayerController.IsInMultiplayerRace;
    }

    /// <summary>
    /// Milliseconds from GO; negative while counting down.
    /// </summary>
    public int GetTotalRaceTime() {
        // The float clock is truncated toward zero.
        return (int)totalTime;
    }

    public int GetPlayerRaceTime() {
        Car car = playerCar.simCar;
        // Before the finish this is the running race time.
        return car.IsFinished ? car.FinishTime : car.RaceTime;
    }

    public bool CanPause() {
        // A multiplayer race can never be paused.
        return !isPaused && state != State.Finished && !IsMultiplayerRace();
    }

    public void Pause() {
        isPaused = true;
        // Freezes stepping, the clock and the GO check in LateUpdate, which all depend on
        // deltaTime or timeScale.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Leaving the app mid-race pauses it behind the pause window, when the pause button could.
    /// </summary>
    private void OnApplicationPause(bool pause) {
        // Only pauses where the pause button is currently shown.
        if (pause && CanPause() && ui.pauseButton.activeSelf) {
            Pause();
            ui.ShowPause();
        }
    }

    public void Unpause() {
        isPaused = false;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Runs the race again from the loader, for the race's fuel.
    /// </summary>
    public void RestartRace() {
        // Unpause must come before the reload, because timeScale is global and would stay at 0 in
        // the new scene.
        PlayerData.SpendFuel(race.raceData.fuelCost);
        Unpause();
        Race.SetRestart();
        RaceLoader.LoadMap();
    }

    /// <summary>
    /// Leaving before the finish forfeits the race, which counts as lost.
    /// </summary>
    public void QuitToMain() {
        // Finish already reports a finished race, so only an unfinished one is reported here, as
        // lost.
        if (state != State.Finished) {
            race.forfeited = true;
            GameSessionInfo.RaceCompleted(race.raceData, false);
        }
        ui.SetInputActive(false);
        LoadMenu();
    }

    public void QuitToShop() {
        race.quitToShop = true;
        QuitToMain();
    }

    public void LoadMenu() {
        Unpause();
        // The quit overlay plays with no delay and is told whether this was a daily race.
        RaceFinishedOverlay.Create(race.RaceVariant == RaceVariant.Daily).PlayForQuit(null, 0);
    }

    private void OnDestroy() {
        if (introTween != null && introTween.IsActive()) introTween.Kill();
        // Resets the flag Awake set, so code running after the race scene reads false.
        MultiplayerController.IsInMultiplayerRace = false;
        AdManager.RewardedVideoClosedEvent -= VideoClosed;
    }
}
