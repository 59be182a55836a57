/*
 * Describes one popup button: its colour variant, its label id, an optional click action and
 * whether the click closes the popup.
 */
using System;

public class PopupButtonParams {
    public PopupButton.Variant variant;
    public Action action;
    public bool closesPopup;
    public string labelId;

    public PopupButtonParams(PopupButton.Variant variant, Action action, bool closesPopup, string labelId) {
        this.variant = variant;
        this.action = action;
        this.closesPopup = closesPopup;
        this.labelId = labelId;
    }
}
