// Stand-in for Unity's Input (UnityEngine): one pointer (one touch) and key presses fed by EngineHost.
using System.Collections.Generic;

namespace UnityEngine {
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input {
        static Vector2 pointer, framePointer, lastPointer;
        static bool wantDown, down, wasDown;
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => pointer;

        public static int touchCount => down || wasDown ? 1 : 0;
        public static Touch GetTouch(int index) {
            if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
            var delta = framePointer - lastPointer;
            return new Touch {
                position = framePointer,
                phase = !wasDown ? TouchPhase.Began : !down ? TouchPhase.Ended : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary
            };
        }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void SetPointer(Vector2 position, bool isDown) { pointer = position; wantDown = isDown; }
        internal static void PressKey(KeyCode key) => queued.Add(key);

        internal static void BeginFrame() {
            wasDown = down;
            down = wantDown;
            lastPointer = framePointer;
            framePointer = pointer;
            keys.Clear();
            keys.UnionWith(queued);
            queued.Clear();
        }
        internal static void Reset() {
            pointer = framePointer = lastPointer = Vector2.zero;
            wantDown = down = wasDown = false;
            queued.Clear();
            keys.Clear();
        }
    }
}
