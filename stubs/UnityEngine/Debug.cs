// Stand-in for Unity's UnityEngine.Debug and Debug.logger (ILogger): log lines go to Debug.Output (the console by default); logger.logEnabled = false silences them.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the host or a test may replace it. Default: the console.</summary>
        public static Action<LogType, string> Output = DefaultOutput;

        private sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger logger { get; } = new Logger();

        public static void DefaultOutput(LogType type, string message)
        {
            if (type == LogType.Log) Console.WriteLine(message);
            else Console.WriteLine(type + ": " + message);
        }

        private static void Write(LogType type, object message)
        {
            if (!logger.logEnabled) return;
            Output?.Invoke(type, message == null ? "Null" : message.ToString());
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        /// <summary>
        /// The context object is ignored; in Unity it links the message to that object in the
        /// Editor.
        /// </summary>
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Engine.ReportException(exception); }

        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
    }
}
