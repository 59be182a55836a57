// Stand-in for Unity's Screen and SystemInfo (UnityEngine): a 1920x1080 landscape phone whose memory the host sets.
namespace UnityEngine {
    public static class Screen {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset() {
            SetResolution(1920, 1080, true);
        }
    }

    public static class SystemInfo {
        public static int systemMemorySize => EngineHost.SystemMemorySize;
    }
}
