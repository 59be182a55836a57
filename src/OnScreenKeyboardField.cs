/*
 * Mirrors a native touch screen keyboard into a text label. Opening starts the keyboard with the
 * label's current text, and each frame copies the typed text back. Once the keyboard is no longer
 * visible, it is dropped and the done callbacks run once.
 */
using System;
using TMPro;
using UnityEngine;

public class OnScreenKeyboardField : MonoBehaviour {
    public TextMeshPro label;

    private TouchScreenKeyboard keyboard;
    private event Action Done;

    public string text {
        get { return label.text; }
        set { label.text = value; }
    }

    public void SetText(string value) {
        text = value;
    }

    public void AddDoneCallback(Action callback) {
        Done += callback;
    }

    public void RemoveDoneCallback(Action callback) {
        Done -= callback;
    }

    public void ToggleKeyboard(bool open) {
        if(open) {
            keyboard = TouchScreenKeyboard.Open(text);
        } else if(keyboard != null) {
            // Closing the keyboard by hand clears it without running the done callbacks, since
            // Update then returns early.
            keyboard.active = false;
            keyboard = null;
        }
    }

    private void Update() {
        if(keyboard == null) {
            return;
        }
        text = keyboard.text;
        if(keyboard.status != TouchScreenKeyboard.Status.Visible) {
            keyboard = null;
            if(Done != null) {
                Done();
            }
        }
    }
}
