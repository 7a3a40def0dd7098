// Stand-in for Unity's Debug: the log goes to the console, and the host can read what was logged.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every message logged, in order (the host and tests read it).</summary>
        public static readonly List<KeyValuePair<LogType, string>> Logged = new List<KeyValuePair<LogType, string>>();

        /// <summary>Set false to keep plain logs off the console (errors are always printed).</summary>
        public static bool Echo = true;

        static void Write(LogType type, string text)
        {
            lock (Logged)
            {
                Logged.Add(new KeyValuePair<LogType, string>(type, text));
            }
            if (Echo || type == LogType.Error || type == LogType.Exception)
            {
                Console.Error.WriteLine("[" + type + "] " + text);
            }
        }

        public static void Log(object message) { Write(LogType.Log, message?.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString()); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message?.ToString()); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception?.ToString()); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }
}
