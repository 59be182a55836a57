/// <summary>
/// Tutorial actions, each recorded once in TutorialManager.completedEvents.
/// </summary>
public enum TutorialEvent {
    NameChosen,
    NitroUsed
}
