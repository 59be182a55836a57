// Stand-in for Unity's Screen and SystemInfo (UnityEngine): a fixed 1920x1080 landscape phone.
namespace UnityEngine {
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi => 320;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() {
            SetResolution(1920, 1080, true);
            sleepTimeout = SleepTimeout.SystemSetting;
            orientation = ScreenOrientation.LandscapeLeft;
        }
    }

    public static class SystemInfo {
        public static string deviceModel => "Generic Phone";
        public static string deviceUniqueIdentifier => "00000000000000000000000000000001";
        public static string operatingSystem => "Android OS 10 / API-29";
        public static int systemMemorySize => 4096;
    }
}
