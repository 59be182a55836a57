/*
 * A window with a title, body, picture and a row of buttons, filled in after it is spawned. Init
 * resets the text, hides every button and shows the window, and then the setters fill in the
 * parts. While shown, the popup is registered with the back key handler, and the back key closes
 * it and then runs the action given to Init. Closing hides the popup and hands it to PopupManager,
 * which destroys it.
 */
using System;
using MIVEFEN.Localization;
using UnityEngine;

public class Popup : Window, IEscapeBackable {
    public TMProLocalizedLabel label;
    public TMProLocalizedLabel body;
    public SpriteRenderer pic;
    public PopupButton[] buttons;

    private Action escapeAction;

    public void Init(Action escapeAction = null) {
        this.escapeAction = escapeAction;
        // Init turns the label back on, because an earlier HideLabel may have hidden it.
        label.gameObject.SetActive(true);
        label.SetLabelText(string.Empty);
        body.SetLabelText(string.Empty);
        foreach(PopupButton button in buttons) {
            button.gameObject.SetActive(false);
        }
        Show();
    }

    public void SetLabel(string id, params string[] args) {
        label.gameObject.SetActive(true);
        label.Refresh(id, args);
    }

    public void HideLabel() {
        label.gameObject.SetActive(false);
    }

    public void SetBody(string id, params string[] args) {
        body.Refresh(id, args);
    }

    public void SetPic(string id) {
        pic.sprite = Resources.Load<Sprite>(PopupManager.PicPath + id);
    }

    public void SetButtons(params PopupButtonParams[] buttonParams) {
        for(int i = 0; i < buttons.Length; i++) {
            // Buttons beyond the given params are hidden: with 3 buttons and 1 param, only the
            // first button shows.
            if(i < buttonParams.Length) {
                buttons[i].Set(this, buttonParams[i]);
            } else {
                buttons[i].gameObject.SetActive(false);
            }
        }
    }

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    public void Close() {
        Hide();
        PopupManager.Closed(this);
    }

    public void EscapeButtonAction() {
        // Close runs before the escape action, so the popup has already left the handler and the
        // open list when the action runs.
        Close();
        if(escapeAction != null) {
            escapeAction();
        }
    }
}
