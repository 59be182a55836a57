/*
 * Shows one popup button's colour and label from its params. On click, it first closes the popup
 * when the params ask for it, then runs the action if there is one.
 */
using MIVEFEN.Localization;
using UnityEngine;

public class PopupButton : MonoBehaviour {
    public enum Variant { Green, Orange }

    public TMProLocalizedLabel label;
    public GameObject greenUnderlay;
    public GameObject orangeUnderlay;

    private Popup popup;
    private PopupButtonParams parameters;

    public void Set(Popup popup, PopupButtonParams parameters) {
        this.popup = popup;
        this.parameters = parameters;
        greenUnderlay.SetActive(parameters.variant == Variant.Green);
        orangeUnderlay.SetActive(parameters.variant == Variant.Orange);
        label.Refresh(parameters.labelId);
        gameObject.SetActive(true);
    }

    public void ClickAction() {
        if(parameters.closesPopup) {
            popup.Close();
        }
        if(parameters.action != null) {
            parameters.action();
        }
    }
}
