// Stand-in for Unity's Debug (UnityEngine): writes to the console (errors to stderr) and raises Application.logMessageReceived.
using System;

namespace UnityEngine {
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug {
        static void Write(LogType type, object message, string stackTrace = "") {
            string text = message?.ToString() ?? "Null";
            if (type == LogType.Log) Console.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text);
            Application.Log(text, stackTrace, type);
        }

        /// <summary>
        /// The context object is ignored here; in Unity it only links the console entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context = null) => Write(LogType.Log, message);
        public static void LogWarning(object message, Object context = null) => Write(LogType.Warning, message);
        public static void LogError(object message, Object context = null) => Write(LogType.Error, message);
        public static void LogException(Exception exception, Object context = null) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
    }
}
