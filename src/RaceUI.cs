/*
 * Drives the in-race touch interface. Each frame Update polls the throttle button to start the
 * race and feed the throttle. It also passes the focused car's shift quality to the gear button,
 * clock and reflection materials, and pushes time and progress from RaceControl into the displays.
 * Button handlers for gear up, nitro, pause and skip intro call into the focused car and
 * RaceControl. While the tutorial is active, the same paths freeze Time.timeScale, show hints from
 * RaceTutorialElements, and resume time when the player acts. Update and the handlers read
 * focusedCar, which SetCar supplies.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Multiplayer;
using Object = UnityEngine.Object;

/// <summary>
/// Registers with EscapeButtonHandler in Awake and deregisters in OnDestroy, so the back button
/// reaches EscapeButtonAction while this component exists.
/// </summary>
public class RaceUI : MonoBehaviour, IEscapeBackable {

    public RaceControl control;

    public MTouchSCamController input;

    [Space(20)]

    public RaceUIBoolButton throttle;

    public NitroButton nitroButton;

    public ShiftButton gearUp;

    public GameObject pauseButton;

    [Space(20)]

    public RaceClock clock;

    public RaceNitro nitroClock;
    /// <summary>
    /// Car whose throttle, gear and nitro this UI drives; set by SetCar and read by Update and the
    /// button handlers.
    /// </summary>
    private CarHolder focusedCar;

    /// <summary>
    /// Set the first time the throttle is held, so Update calls ManualStartCountdown only once.
    /// </summary>
    private bool startedRevving;

    public RaceCountdown countdown;

    public RaceProgressBar playerProgressBar;
    public RaceProgressBar opponentProgressBar;
    public TextMesh timeDisplay;

    private bool tutorialActive;
    private TutorialStep tutorialStep;
    /// <summary>
    /// Counts early-shift notices in this race; from the third one on, a restart popup replaces the
    /// notice.
    /// </summary>
    private int tutorialFails;
    private RaceTutorialElements tutorialElements;

    public RacePauseWindow pauseWindow;
    public GameObject overlay;
    public Material overlayMat;
    private Tweener flashTween;
    public GameObject fadeOverlay;

    public GameObject skipIntroCollider;
    /// <summary>
    /// Index 0 colours the player's bar; the opponent's bar uses the opponent car's tier as index,
    /// so tiers must fall in 0 to 5.
    /// </summary>
    public Color[] progressBarColors = { new Color(0.72f, 0.72f, 0.72f), new Color(0.2f, 0.62f, 0.83f), new Color(0.52f, 0.76f, 0.16f), new Color(0.93f, 0.7f, 0.2f), new Color(0.89f, 0.2f, 0.16f), new Color(0.49f, 0.55f, 0.54f) };

    public FinishDisplay finishDisplay;
    /// <summary>
    /// Previous-frame values, compared in Update to catch the moment shift quality turns Late and
    /// the moment the gear changes.
    /// </summary>
    private Car.ShiftType lastShiftType;
    private int lastGear;
    /// <summary>
    /// Once set by SuppressFade, every later FadeOut call is ignored.
    /// </summary>
    private bool suppressFade;
    private bool raceEnding;
    private bool isFirstSession;
    public GameObject[] townReflectionObjects;
    public Material[] townReflectionMats;
    /// <summary>
    /// The shader's _Speed is car speed times this factor, e.g. speed 50 gives 5.
    /// </summary>
    public float townReflectionSpeedFactor = 0.1f;
    /// <summary>
    /// Reflection alpha rises linearly from 0 at speed 0 to townReflectionMaxAlpha at
    /// townReflectionMaxAlphaSpeed and holds there above it; speed 50 gives 0.5 × 0.15 = 0.075.
    /// </summary>
    public float townReflectionMaxAlpha = 0.15f;
    public float townReflectionMaxAlphaSpeed = 100f;
    private RaceVariant raceVariant;

    /// <summary>
    /// True while the nitro prompt is up; GearUpAction ignores taps until NitroAction clears it.
    /// </summary>
    private bool tutorialNitroShiftBlock;

    public GameObject multiplayerBars;
    public MultiplayerOpponentBox playerBox;
    public MultiplayerOpponentBox opponentBox;
    public GameObject noPause;
    /// <summary>
    /// Keeps PauseAction from scheduling another HideNoPause while the notice is already showing.
    /// </summary>
    private bool showingNoPause;

    private void Awake() {
        // The tutorial counts as active only if the tutorial is unfinished and the
        // ZeroRacesAfterRanking step is not done.
        tutorialActive = !TutorialManager.Instance.IsDone() &&
                         !TutorialManager.Instance.StepIsDone(TutorialStep.ZeroRacesAfterRanking);
        tutorialStep = TutorialManager.Instance.Step;
        tutorialElements = GetComponentInChildren<RaceTutorialElements>();

        EscapeButtonHandler.Register(this);

    }

    private void Start() {
        CreateFlashTween();
        raceVariant = Race.current.RaceVariant;
        // Daily and Versus races cannot be restarted from the pause window.
        if (raceVariant == RaceVariant.Daily || raceVariant == RaceVariant.Versus) pauseWindow.DisableRestartButton();
        playerProgressBar.SetBarColor(progressBarColors[0]);
        isFirstSession = GameSessionInfo.IsFirst();

        Race currentRace = Race.current;
        // Without an opponent the opponent bar keeps its default colour.
        if (currentRace.opponent != null) opponentProgressBar.SetBarColor(progressBarColors[currentRace.opponent.GetCarTier()]);
        // Each tutorial step shows its own hint: the rev hint for the solo race, a perfect-start
        // marker for the first opponent race, and a keep-green marker otherwise, with the markers
        // placed at the clock's perfect point.
        if (tutorialActive) {
            if (tutorialStep == TutorialStep.SoloRace)
                tutorialElements.rev.SetActive(true);
            else if (tutorialStep == TutorialStep.InitialOpponentRace) {
                tutorialElements.perfectEssential.SetActive(true);
                tutorialElements.perfectEssential.transform.SetPositionXY(clock.perfectPoint.position);
            } else {
                tutorialElements.keepGreen.SetActive(true);
                tutorialElements.keepGreen.transform.SetPositionXY(clock.perfectPoint.position);
            }
            if (Race.current.RaceVariant == RaceVariant.Tutorial && pauseButton)
                pauseButton.SetActive(false);
        }

        if (pauseButton && control.IsOldMultiplayerRace())
            pauseButton.SetActive(false);

        // On weaker hardware the reflection objects are hidden, but their materials are still
        // copied below and updated in Update.
        if (!Device.IsHardwareDecent()) {
            foreach (GameObject go in townReflectionObjects) {
                 go.SetActive(false);
            }
        }

        if (MultiplayerController.CanUseMultiplayer(raceVariant)) InitMultiplayer();

        // Copies each reflection material onto the matching renderer, so the writes in Update
        // change only this instance and not the shared asset; townReflectionObjects needs at least
        // as many entries as townReflectionMats.
        for (int i = 0; i < townReflectionMats.Length; i++) {
            townReflectionMats[i] = new Material(townReflectionMats[i]);
            townReflectionObjects[i].GetComponent<Renderer>().material = townReflectionMats[i];
        }

        // The flash tween built earlier in Start reads the overlayMat field on every update, so
        // after this line it animates the copy.
        overlayMat = new Material(overlayMat);
        overlay.GetComponent<Renderer>().material = overlayMat;
    }

    public void RaceWillEnd() {
        pauseButton.SetActive(false);
    }

    public void FadeFromBlack() {
        fadeOverlay.SetActive(true);
        // Fades the overlay to alpha 0 over one second, then deactivates it; HideFadeOverlay
        // checks the object first in case it was destroyed before the tween ended.
        fadeOverlay.GetComponent<Renderer>().material.DOFade(0, 1).OnComplete(HideFadeOverlay);
    }

    private void HideFadeOverlay() {
        if (fadeOverlay)
            fadeOverlay.SetActive(false);
    }
    /// <summary>
    /// Sets which controls respond in each phase: throttle only before the start, gear and nitro
    /// only while racing, and nitro only when the car has nitro time left. Any other state throws.
    /// </summary>
    public void SetForRaceState(RaceControl.State state) {
        switch (state) {
            case RaceControl.State.NotStarted:
                nitroButton.pressable = false;
                throttle.SetActive(true);
                gearUp.pressable = false;
                break;
            case RaceControl.State.Revving:
                nitroButton.pressable = false;
                throttle.SetActive(true);
                gearUp.pressable = false;
                break;
            case RaceControl.State.Started:
                nitroButton.pressable = focusedCar.NitroCurrentTime > 0f;
                throttle.SetActive(false);
                gearUp.pressable = true;
                clock.RaceStarted();
                break;
            case RaceControl.State.Finished:
                nitroButton.pressable = false;
                throttle.SetActive(false);
                gearUp.pressable = false;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void StartCountdown() {
        // This guard makes repeat calls harmless; in the solo tutorial, Update calls this every
        // frame while revving at Perfect.
        if (countdown.IsPlaying()) return;

        countdown.Play(CountdownFinished, () => control.GetTotalRaceTime());
        control.CountdownStarted();
        // Schedules control.CountdownAlmostFinished 2.5 seconds after the countdown begins.
        control.Invoke(control.CountdownAlmostFinished, 2.5f);
        // In a first-session tutorial, records the race start for the current step; the Zone,
        // Influence and Boss events are recorded only when the race variant matches the step.
        if (isFirstSession && tutorialActive) {
            switch (tutorialStep) {
                case TutorialStep.SoloRace:
                    Analytics.AddPendingEvent("1st_session_1tut", new Dictionary<string, object> { { "tut_race1_start", 1 } });
                    break;
                case TutorialStep.InitialOpponentRace:
                case TutorialStep.InitialOpponentRaceLost:
                    Analytics.AddPendingEvent("1st_session_2tut", new Dictionary<string, object> { { "tut_race2_start", 1 } });
                    break;
                case TutorialStep.ZoneRace:
                case TutorialStep.ZoneRaceExplained:
                    if (raceVariant == RaceVariant.Zone)
                        Analytics.AddPendingEvent("1st_session_street", new Dictionary<string, object> { { "street_start", 1 } });
                    break;
                case TutorialStep.InfluenceRace:
                case TutorialStep.InfluenceRaceExplained:
                    if (raceVariant == RaceVariant.Influence)
                        Analytics.AddPendingEvent("1st_session_ranking", new Dictionary<string, object> { { "ranking_start", 1 } });
                    break;
                case TutorialStep.BossRace:
                case TutorialStep.BossRaceExplained:
                    if (raceVariant == RaceVariant.Boss)
                        Analytics.AddPendingEvent("1st_session_boss", new Dictionary<string, object> { { "boss_start", 1 } });
                    break;
            }
        }
    }

    /// <summary>
    /// In the first opponent race, a start that is not Perfect counts as a failure. Below the retry
    /// limit, time freezes and a popup offers TutorialQuickRestartAction; at the limit the race
    /// simply continues.
    /// </summary>
    private void CountdownFinished() {
        if (tutorialActive) {
            tutorialElements.keepGreen.SetActive(false);
            if (TutorialManager.Instance.Step == TutorialStep.InitialOpponentRace) {
                if (focusedCar.CurrentPotentialShiftType != Car.ShiftType.Perfect) {
                    TutorialManager.Instance.timesFailedPerfectStart++;
                    if (TutorialManager.Instance.timesFailedPerfectStart < GameData.instance.tutorialData.maxPerfectRetries) {
                        Time.timeScale = 0f;
                        ShowTutorialPopup("tutorial_perfect_start_try_again", "TutorialQuickRestartAction");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Binds both clocks to the car; a car without nitro gets a disabled nitro button, any other
    /// car starts at nitro state 0.
    /// </summary>
    public void SetCar(CarHolder car) {
        focusedCar = car;
        clock.SetCar(car);
        if (!car.HasNitro)
            nitroButton.SetDisabled();
        else
            nitroButton.SetState(0);
        nitroClock.SetCar(car);
    }

    public void SetProgresses(float playerProgress, float opponentProgress) {
        playerProgressBar.Set(playerProgress);
        opponentProgressBar.Set(opponentProgress);
    }

    public void SetTime(int time) {
        timeDisplay.text = FormatHelper.FormatTimeMillis(time, true);
    }

    /// <summary>
    /// Builds a reusable flash tween running alpha 1 to 0 on unscaled time, so it still plays while
    /// Time.timeScale is 0. Auto-kill is off and the tween starts paused, so Flash can restart it
    /// repeatedly; it is rebuilt only when it has been killed.
    /// </summary>
    private void CreateFlashTween() {
        if (flashTween == null || !flashTween.IsActive()) {
            flashTween = DOTween.To(progress => overlayMat.SetAlpha(progress), 1, 0, 1).SetEase(Ease.InQuad).OnComplete(HideFlashOverlay).SetUpdate(true);
            flashTween.SetAutoKill(false);
            flashTween.Pause();
        }
    }

    private void HideFlashOverlay() {
        if (overlay)
            overlay.SetActive(false);
    }

    public void Flash(float time) {
        CreateFlashTween();
        overlay.SetActive(true);
        overlayMat.SetAlpha(1);
        // Sets start alpha 1 and duration time before restarting, e.g. Flash(0.5f) fades from full
        // to clear in half a second and then hides the overlay.
        flashTween.ChangeStartValue(1f, time);
        flashTween.Restart();
    }

    /// <summary>
    /// Fades the overlay from clear to opaque over time, unscaled, and leaves it shown; this tween
    /// is separate from the flash tween and is not kept.
    /// </summary>
    public void FadeOut(float time) {
        if (suppressFade) return;

        overlay.SetActive(true);
        overlayMat.SetAlpha(0);
        DOTween.To(progress => overlayMat.SetAlpha(progress), 0, 1, time).SetEase(Ease.InQuad).SetUpdate(true);
    }

    public void SuppressFade() {
        suppressFade = true;
        overlay.SetActive(false);
    }

    private void ManualStartCountdown() {
        // Drops any pending string-based invoke of this method so the race is not started twice.
        CancelInvoke("ManualStartCountdown");

        startedRevving = true;
        control.StartRace();
        // In the solo tutorial the countdown waits until Update sees the revs reach Perfect.
        if (!tutorialActive || tutorialStep != TutorialStep.SoloRace)
            StartCountdown();
    }

    private void Update() {
        if (focusedCar) {
            if (!startedRevving && throttle.isPressed) ManualStartCountdown();
            focusedCar.SetThrottle(throttle.isPressed);
            // At the top gear the button shows state 0, the very-early look, because no higher
            // gear exists.
            if (focusedCar.GearNum == focusedCar.MaxGear)
                gearUp.SetShift(Car.ShiftType.VeryEarly);
            else
                gearUp.SetShift(focusedCar.CurrentPotentialShiftType);

            for (int i = 0; i < townReflectionMats.Length; i++) {
                townReflectionMats[i].SetFloat("_Speed", focusedCar.Speed * townReflectionSpeedFactor);
                townReflectionMats[i].SetAlpha(Mathf.InverseLerp(0, townReflectionMaxAlphaSpeed, focusedCar.Speed) * townReflectionMaxAlpha);
            }

            if (tutorialActive) {
                if (tutorialStep == TutorialStep.SoloRace) {
                    // Solo tutorial: revving into the Perfect band starts the countdown and
                    // removes the rev hint.
                    if ((control.state == RaceControl.State.Revving && focusedCar.CurrentPotentialShiftType == Car.ShiftType.Perfect)) {
                        StartCountdown();
                        tutorialElements.rev.SetActive(false);
                    }

                    // When racing in first gear at Perfect, time freezes with the shift hint
                    // shown; GearUpAction restores time on the next successful shift.
                    if ((control.state == RaceControl.State.Started && focusedCar.CurrentPotentialShiftType == Car.ShiftType.Perfect && focusedCar.GearNum == 1)) {
                        clock.ForceRefreshArrow();
                        Time.timeScale = 0;
                        tutorialElements.shift.SetActive(true);
                    }
                } else if (tutorialStep == TutorialStep.InitialOpponentRace) {
                    if (control.state == RaceControl.State.Started)
                        tutorialElements.perfectEssential.SetActive(false);

                    // Turning Late outside gear 0 calls Reinvoke with a one-second delay in scaled
                    // time. Leaving Late, or finishing the race, cancels the reminder and hides
                    // it.
                    if (focusedCar.CurrentPotentialShiftType == Car.ShiftType.Late && lastShiftType != Car.ShiftType.Late && focusedCar.GearNum != 0)
                        this.Reinvoke(TutorialLateNoticeShow, 1f);
                    else if ((focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late && lastShiftType == Car.ShiftType.Late) || control.state == RaceControl.State.Finished) {
                        this.CancelInvoke(TutorialLateNoticeShow);
                        TutorialLateNoticeHide();
                    }
                }
            }

            // Calls GearShifted once per gear change, using lastGear from the previous frame.
            if (focusedCar.GearNum != lastGear)
                clock.GearShifted();
        }

        SetTime(control.GetPlayerRaceTime());
        // Clamping to 0..1 means an overshoot such as 1.03 draws a full bar.
        SetProgresses(Mathf.Clamp01(control.player.progress), Mathf.Clamp01(control.opponent.progress));

        // Stored last, so next frame's comparisons see this frame's values.
        lastShiftType = focusedCar.CurrentPotentialShiftType;
        lastGear = focusedCar.GearNum;
    }

    public void SetForFinished(bool playerWon) {
        // Records finish analytics for the first-session tutorial step; the Zone, Influence and
        // Boss groups are also reported right away.
        if (isFirstSession && tutorialActive) {
            switch (tutorialStep) {
                case TutorialStep.SoloRace:
                    Analytics.AddPendingEvent("1st_session_1tut", new Dictionary<string, object> { { "tut_race1_finish", 1 } });
                    break;
                case TutorialStep.InitialOpponentRace:
                case TutorialStep.InitialOpponentRaceLost:
                    Analytics.AddPendingEvent("1st_session_2tut", new Dictionary<string, object> { { "tut_race2_finish", 1 } });
                    break;
                case TutorialStep.ZoneRace:
                case TutorialStep.ZoneRaceExplained:
                    if (raceVariant == RaceVariant.Zone) {
                        Analytics.AddPendingEvent("1st_session_street", new Dictionary<string, object> { { "street_finish", 1 } });
                        Analytics.ReportPendingEvent("1st_session_street");
                    }
                    break;
                case TutorialStep.InfluenceRace:
                case TutorialStep.InfluenceRaceExplained:
                    if (raceVariant == RaceVariant.Influence) {
                        Analytics.AddPendingEvent("1st_session_ranking", new Dictionary<string, object> { { "ranking_finish", 1 } });
                        Analytics.ReportPendingEvent("1st_session_ranking");
                    }
                    break;
                case TutorialStep.BossRace:
                case TutorialStep.BossRaceExplained:
                    if (raceVariant == RaceVariant.Boss) {
                        Analytics.AddPendingEvent("1st_session_boss", new Dictionary<string, object> { { "boss_finish", 1 } });
                        Analytics.ReportPendingEvent("1st_session_boss");
                    }
                    break;
            }
        }

        // If the game is paused at the finish, this tries to close the pause window and unpause.
        if (control.isPaused) {
            ResumeAction();
        }
    }

    private void StartNitro() {
        focusedCar.StartNitro();
        // Schedules NitroEnded after the car's nitro time, read after StartNitro, and locks the
        // button while nitro runs.
        this.Invoke(NitroEnded, focusedCar.NitroCurrentTime);
        nitroButton.SetState(1);
        nitroButton.pressable = false;
        nitroClock.NitroStarted();
    }

    private void NitroEnded() {
        nitroButton.SetDisabled();
        nitroClock.NitroStopped();
    }

    public void ShowPause() {
        // Tutorial elements are hidden while the pause window is open.
        tutorialElements.gameObject.SetActive(false);
        pauseWindow.SetActive(true);
    }

    private void LoadMenu() {
        control.LoadMenu();
    }

    public void SetSkipColliderActive(bool active) {
        skipIntroCollider.SetActive(active);
    }

    public void SetInputActive(bool active) {
        input.Toggle(active);
    }

    public void EscapeButtonAction() {
        // Back is ignored during the tutorial. Otherwise an open race loader is hidden first, and
        // back toggles pause only while input is active.
        if (tutorialActive)
            return;

        if (RaceLoader.instance != null && RaceLoader.instance.isLoaded)
            RaceLoader.instance.Hide();
        else if (input.IsActive())
            if (control.isPaused)
                ResumeAction();
            else
                PauseAction();
    }

    public void Restart() {
        control.RestartRace();
    }

    public void QuitToShop() {
        control.QuitToShop();
    }

    private void OnDestroy() {
        EscapeButtonHandler.Deregister(this);
    }

    #region PublicHandlers

    private void SkipIntroAction() {
        control.SkipIntroCameras();
    }

    private void GearUpAction() {
        // Taps are ignored while the nitro prompt blocks shifting. After a successful shift,
        // feedback depends on the tutorial step and on CurrentPotentialShiftType as read after
        // ShiftUp.
        if (tutorialNitroShiftBlock) return;

        bool shiftSuccess = focusedCar.ShiftUp();
        if (shiftSuccess) {
            clock.UseArrowSpeed();
            if (tutorialActive) {
                if (tutorialStep == TutorialStep.SoloRace) {
                    // Solo tutorial: unfreezes time from the shift hint; a shift that is neither
                    // Late nor Perfect shows the early notice 0.2 seconds later.
                    Time.timeScale = 1f;
                    tutorialElements.shift.SetActive(false);
                    if (focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late && focusedCar.CurrentPotentialShiftType != Car.ShiftType.Perfect)
                        this.Reinvoke(TutorialEarlyNoticeShow, .2f);
                } else if (tutorialStep == TutorialStep.InitialOpponentRace) {
                    // First opponent race: the early notice applies only when the car is above
                    // gear 1 after the shift.
                    if (focusedCar.GearNum > 1 && focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late && focusedCar.CurrentPotentialShiftType != Car.ShiftType.Perfect)
                        this.Reinvoke(TutorialEarlyNoticeShow, .2f);

                    // Reaching gear 3 with nitro unused and available freezes time and prompts for
                    // nitro.
                    if (focusedCar.GearNum == 3 && !focusedCar.NitroOn && focusedCar.NitroCurrentTime > 0f)
                        TutorialNitroPromptShow();
                } else {
                    // Other steps: a non-Perfect shift shows the short too-fast or too-late
                    // marker, and a Perfect one clears both.
                    if (focusedCar.CurrentPotentialShiftType == Car.ShiftType.Perfect) {
                        tutorialElements.shortTooFast.SetActive(false);
                        tutorialElements.shortTooLate.SetActive(false);
                    } else if (focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late) {
                        tutorialElements.shortTooFast.SetActive(true);
                        tutorialElements.shortTooFast.transform.SetPositionXY(clock.perfectPoint.position);
                        tutorialElements.shortTooLate.SetActive(false);
                    } else {
                        tutorialElements.shortTooFast.SetActive(false);
                        tutorialElements.shortTooLate.SetActive(true);
                        tutorialElements.shortTooLate.transform.SetPositionXY(clock.perfectPoint.position);
                    }
                }
                if (isFirstSession) {
                    // Gear 2 marks the first shift of the race for first-session analytics.
                    if (focusedCar.GearNum == 2) {
                        switch (tutorialStep) {
                            case TutorialStep.SoloRace:
                                Analytics.AddPendingEvent("1st_session_1tut", new Dictionary<string, object> { { "tut_race1_1st_shift", 1 } });
                                break;
                            case TutorialStep.ZoneRace:
                            case TutorialStep.ZoneRaceExplained:
                                if (raceVariant == RaceVariant.Zone)
                                    Analytics.AddPendingEvent("1st_session_street", new Dictionary<string, object> { { "street_1st_shift", 1 } });
                                break;
                            case TutorialStep.InfluenceRace:
                            case TutorialStep.InfluenceRaceExplained:
                                if (raceVariant == RaceVariant.Influence)
                                    Analytics.AddPendingEvent("1st_session_ranking", new Dictionary<string, object> { { "ranking_1st_shift", 1 } });
                                break;
                            case TutorialStep.BossRace:
                            case TutorialStep.BossRaceExplained:
                                if (raceVariant == RaceVariant.Boss)
                                    Analytics.AddPendingEvent("1st_session_boss", new Dictionary<string, object> { { "boss_1st_shift", 1 } });
                                break;
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region Tutorial

    /// <summary>
    /// Each overload freezes time and shows the restart popup; the button's methodToCall names the
    /// handler to run, TutorialRestartAction unless one is passed.
    /// </summary>
    public void ShowTutorialPopup() {
        Time.timeScale = 0f;
        tutorialElements.tutorialRestartPopup.SetActive(true);
        tutorialElements.tutorialPopupButton.methodToCall = "TutorialRestartAction";
    }

    public void ShowTutorialPopup(string textId) {
        Time.timeScale = 0f;
        tutorialElements.tutorialRestartPopup.SetActive(true);
        tutorialElements.tutorialPopupText.Refresh(textId);
        tutorialElements.tutorialPopupButton.methodToCall = "TutorialRestartAction";
        SetInputActive(true);
    }

    /// <summary>
    /// CountdownFinished passes TutorialQuickRestartAction here so the popup retries the start
    /// instead of reloading.
    /// </summary>
    public void ShowTutorialPopup(string textId, string action) {
        Time.timeScale = 0f;
        tutorialElements.tutorialRestartPopup.SetActive(true);
        tutorialElements.tutorialPopupText.Refresh(textId);
        tutorialElements.tutorialPopupButton.methodToCall = action;
        SetInputActive(true);
    }

    private void TutorialEarlyNoticeShow() {
        // Calls one and two show the notice with time frozen; the third and later calls show the
        // too-fast popup instead.
        tutorialFails++;
        Time.timeScale = 0f;
        if (tutorialFails < 3) {
            clock.TutorialShiftedTooFast();
            if (TutorialManager.Instance.Step == TutorialStep.SoloRace) {
                tutorialElements.tooFastTap.SetActive(true);
                tutorialElements.tooFastTap.transform.SetPositionXY(clock.perfectPoint.position);
            } else {
                tutorialElements.tooFast.SetActive(true);
                tutorialElements.tooFast.transform.SetPositionXY(clock.perfectPoint.position);
                // The auto-hide delay runs on unscaled time; with timeScale 0, a scaled sequence
                // would never finish.
                DOTween.Sequence().AppendInterval(GameData.instance.tutorialData.changedTooFastDuration).OnComplete(TutorialEarlyNoticeHide).SetUpdate(true);
            }

            // Gear and pause stay disabled until TutorialEarlyNoticeHide restores them.
            gearUp.pressable = false;
            pauseButton.SetActive(false);
        }
        else {
            ShowTutorialPopup("tutorial_too_fast_popup");
        }
    }

    /// <summary>
    /// Undoes the time freeze, hints and disabled buttons set by TutorialEarlyNoticeShow.
    /// </summary>
    private void TutorialEarlyNoticeHide() {
        Time.timeScale = 1f;
        clock.TutorialNoticeEnded();
        tutorialElements.tooFast.SetActive(false);
        tutorialElements.tooFastTap.SetActive(false);
        gearUp.pressable = true;
        pauseButton.SetActive(true);
    }

    private void TutorialLateNoticeShow() {
        tutorialElements.gearShiftReminder.SetActive(true);
    }

    private void TutorialLateNoticeHide() {
        tutorialElements.gearShiftReminder.SetActive(false);
    }

    /// <summary>
    /// Freezes time and blocks shifting until NitroAction runs.
    /// </summary>
    private void TutorialNitroPromptShow() {
        Time.timeScale = 0f;
        tutorialElements.nitro.SetActive(true);
        tutorialNitroShiftBlock = true;
    }

    private void TutorialRestartAction() {
        SetInputActive(false);
        Race.SetRestart();
        RaceLoader.LoadMap();
        // Time is reset after the reload is requested, so the next race does not start frozen.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Retry path: restarts the countdown, forces the race back to Revving, closes the popup and
    /// resumes time.
    /// </summary>
    private void TutorialQuickRestartAction() {
        StartCountdown();
        control.state = RaceControl.State.Revving;
        tutorialElements.tutorialRestartPopup.SetActive(false);
        Time.timeScale = 1;
    }

    #endregion

    private void NitroAction() {
        StartNitro();
        // In the first opponent race, using nitro completes the tutorial event and lifts the
        // freeze and the shift block set by TutorialNitroPromptShow.
        if (TutorialManager.Instance.Step == TutorialStep.InitialOpponentRace) {
            TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.NitroUsed);
            Time.timeScale = 1f;
            tutorialElements.nitro.SetActive(false);
            tutorialNitroShiftBlock = false;
        }
    }

    private void PauseAction() {
        if (control.CanPause()) {
            control.Pause();
            tutorialElements.gameObject.SetActive(false);
            pauseWindow.SetActive(true);
        } else if (control.IsMultiplayerRace() && !showingNoPause) {
            showingNoPause = true;
            noPause.SetActive(true);
            Invoke("HideNoPause", 3);
        }
    }

    private void HideNoPause() {
        noPause.SetActive(false);
        showingNoPause = false;
        
    }
    
    public void ResumeAction() {
        // Unpauses only if the pause window agrees to close.
        if (pauseWindow.TryClose()) {
            tutorialElements.gameObject.SetActive(true);
            control.Unpause();
        }
    }

    public void QuitAction() {
        control.QuitToMain();
    }

    /// <summary>
    /// Fills the player and opponent boxes from the multiplayer controller and shows the bars.
    /// </summary>
    private void InitMultiplayer() {
        playerBox.SetRacer(MultiplayerController.instance.currentPlayer);
        opponentBox.SetRacer(MultiplayerController.instance.currentOpponent);
        multiplayerBars.SetActive(true);
    }
}
