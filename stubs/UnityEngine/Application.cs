// Stand-in for Unity's Application (UnityEngine): paths, platform facts, OpenURL (recorded in EngineHost.OpenedURLs) and log events.
using System;
using System.IO;

namespace UnityEngine {
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static string data;
        /// <summary>
        /// Found by walking up from the app's base folder to the first one holding Assets/Res, else
        /// Assets under the working folder, unlike Unity, which reports the project's or player's
        /// data folder.
        /// </summary>
        public static string dataPath {
            get {
                if (data != null) return data;
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Res"))) return data = Path.Combine(d.FullName, "Assets");
                return data = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
            }
        }
        public static string persistentDataPath {
            get {
                var p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "game-persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static bool isEditor => false;
        public static NetworkReachability internetReachability => EngineHost.Reachability;
        public static string identifier => "com.example.dragracing";
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public static void OpenURL(string url) => EngineHost.OpenedURLs.Add(url);

        internal static void Log(string condition, string stackTrace, LogType type) {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void Reset() {
            logMessageReceived = null;
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.Normal;
        }
    }
}
