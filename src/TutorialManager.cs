/*
 * Instance loads lazily: Load builds a new manager and reads the step from PlayerPrefs, defaulting
 * to SoloRace. completedEvents and timesFailedPerfectStart live only in memory and start empty on
 * each Load. RaceFinished picks the next step, and SetStep stores it and saves PlayerPrefs at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's place in the tutorial, saved in PlayerPrefs: each step is passed by finishing the
/// race it asks for.
/// </summary>
public class TutorialManager {
    private const string StepKey = "tutorialStep";

    private static TutorialManager instance;
    public static TutorialManager Instance {
        get {
            if (instance == null) Load();
            return instance;
        }
    }

    public TutorialStep Step;
    public int timesFailedPerfectStart;
    public readonly List<TutorialEvent> completedEvents = new List<TutorialEvent>();

    public static void Load() {
        instance = new TutorialManager();
        instance.Step = (TutorialStep)PlayerPrefs.GetInt(StepKey, (int)TutorialStep.SoloRace);
    }

    public bool IsDone() {
        return Step == TutorialStep.Done;
    }

    public bool StepIsDone(TutorialStep step) {
        // Relies on TutorialStep's declaration order: StepIsDone(ZoneRace) is true from
        // ZoneRaceExplained onward, and every earlier step counts as done once Step is Done.
        return Step > step;
    }

    public void TutorialEventCompleted(TutorialEvent tutorialEvent) {
        // Duplicates are ignored, so each event appears at most once.
        if (!completedEvents.Contains(tutorialEvent)) completedEvents.Add(tutorialEvent);
    }

    /// <summary>
    /// The opponent race must be won to go on; each later step waits for a race of its own variant.
    /// </summary>
    public void RaceFinished(RaceVariant variant, bool playerWon) {
        switch (Step) {
            // The solo race advances whatever its variant or result.
            case TutorialStep.SoloRace:
                SetStep(TutorialStep.InitialOpponentRace);
                break;
            case TutorialStep.InitialOpponentRace:
            case TutorialStep.InitialOpponentRaceLost:
                // A loss parks the step at InitialOpponentRaceLost until a later opponent race is
                // won.
                SetStep(playerWon ? TutorialStep.ZoneRace : TutorialStep.InitialOpponentRaceLost);
                break;
            case TutorialStep.ZoneRace:
            case TutorialStep.ZoneRaceExplained:
                // Only the variant is checked here, so winning or losing a zone race both advance.
                if (variant == RaceVariant.Zone) SetStep(TutorialStep.InfluenceRace);
                break;
            case TutorialStep.InfluenceRace:
            case TutorialStep.InfluenceRaceExplained:
                if (variant == RaceVariant.Influence) SetStep(TutorialStep.BossRace);
                break;
            case TutorialStep.BossRace:
            case TutorialStep.BossRaceExplained:
                if (variant == RaceVariant.Boss && playerWon) SetStep(TutorialStep.ZeroRacesAfterRanking);
                break;
            case TutorialStep.ZeroRacesAfterRanking:
                SetStep(TutorialStep.Done);
                break;
        }
    }

    private void SetStep(TutorialStep step) {
        // The failed perfect start count restarts only when the step changes, so a repeated loss
        // at InitialOpponentRaceLost keeps the count.
        if (step != Step) timesFailedPerfectStart = 0;
        Step = step;
        PlayerPrefs.SetInt(StepKey, (int)step);
        PlayerPrefs.Save();
    }
}
