/*
 * Holds references to the race tutorial prompts and restart popup so other race code can show and
 * hide them.
 */
using MIVEFEN.Localization;
using UnityEngine;

public class RaceTutorialElements : MonoBehaviour
{
    public GameObject rev;
    public GameObject shift;
    public GameObject keepGreen;
    public GameObject perfectEssential;
    public GameObject tooFast;
    public GameObject tooFastTap;
    public GameObject gearShiftReminder;
    public GameObject shortTooFast;
    public GameObject shortTooLate;
    public GameObject nitro;

    /// <summary>
    /// The tutorial restart popup, with its localized text label and button.
    /// </summary>
    public GameObject tutorialRestartPopup;
    public TMProLocalizedLabel tutorialPopupText;
    public MultiTouchButton tutorialPopupButton;
}
