using UnityEngine;

/// <summary>
/// The race start button of a window; while disabled it is dimmed and its click is ignored.
/// </summary>
public class RaceButton : MonoBehaviour {
    public GameObject target;
    public string action = "RaceAction";
    public SpriteRenderer pic;
    public bool buttonEnabled = true;

    public void SetEnabled(bool enable) {
        buttonEnabled = enable;
        if (pic) {
            pic.SetSpriteAlpha(enable ? 1 : .5f);
        }
    }

    void ClickAction() {
        if (buttonEnabled && target) {
            target.SendMessage(action);
        }
    }
}
