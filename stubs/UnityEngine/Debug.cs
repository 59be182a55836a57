// Stand-in for Unity's Debug (UnityEngine): writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine {
    public static class Debug {

        static string S(object m) => m?.ToString() ?? "Null";
        static void Write(LogType type, string message, string stackTrace = "") {
            if (EngineHost.LogToConsole) {
                var line = (type == LogType.Log ? "" : type + ": ") + message;
                if (type == LogType.Log) Console.WriteLine(line); else Console.Error.WriteLine(line);
            }
            Application.Log(message, stackTrace, type);
        }

        public static void Log(object message, Object context = null) => Write(LogType.Log, S(message));
        public static void LogWarning(object message, Object context = null) => Write(LogType.Warning, S(message));
        public static void LogError(object message, Object context = null) => Write(LogType.Error, S(message));
        public static void LogException(Exception exception, Object context = null) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    }
}
