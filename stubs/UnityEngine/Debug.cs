// Stand-in for Unity's Debug (UnityEngine): writes to the console (errors to stderr).
using System;

namespace UnityEngine {
    public static class Debug {
        static void Write(string prefix, object message) {
            if (!EngineHost.LogToConsole) return;
            if (prefix == "") Console.WriteLine(message?.ToString() ?? "Null");
            else Console.Error.WriteLine(prefix + (message?.ToString() ?? "Null"));
        }

        public static void Log(object message, Object context = null) => Write("", message);
        public static void LogWarning(object message, Object context = null) => Write("Warning: ", message);
        public static void LogError(object message, Object context = null) => Write("Error: ", message);
        public static void LogException(Exception exception, Object context = null) => Write("Exception: ", exception.GetType().Name + ": " + exception.Message);
    }
}
