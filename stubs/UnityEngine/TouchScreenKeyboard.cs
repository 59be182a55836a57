// Stand-in for Unity's TouchScreenKeyboard (UnityEngine): the on-screen keyboard as state the host types into.
namespace UnityEngine {
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad }

    public class TouchScreenKeyboard {
        public enum Status { Visible, Done, Canceled, LostFocus }

        // Host side: the keyboard opened last, which the host types into and closes.
        public static TouchScreenKeyboard current { get; private set; }
        static TouchScreenKeyboard() { EngineHost.ResetHook += () => current = null; }

        public string text;
        public bool active = true;
        public Status status = Status.Visible;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default) {
            if (current != null) current.active = false;
            return current = new TouchScreenKeyboard { text = text ?? "" };
        }

        // Host side: the player presses Done (or cancels).
        public void Close(bool canceled = false) {
            active = false;
            status = canceled ? Status.Canceled : Status.Done;
        }
    }
}
