// Stand-in for the Unity engine: Debug (writes to the console and raises Application's log events).
using System;
using System.Diagnostics;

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
        void Log(LogType logType, object message, Object context);
    }

    public static class Debug
    {
        private sealed class ConsoleLogger : ILogger
        {
            public void Log(LogType logType, object message, Object context) => Write(logType, message?.ToString() ?? "Null", null);
        }

        public static ILogger unityLogger { get; } = new ConsoleLogger();

        internal static void Write(LogType type, string message, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            TextWriterFor(type).WriteLine(prefix + message);
            Application.RaiseLog(message, stackTrace ?? "", type);
        }

        private static System.IO.TextWriter TextWriterFor(LogType t) => t == LogType.Log || t == LogType.Warning ? Console.Out : Console.Error;

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", null);
        /// <summary>
        /// The context argument is ignored in this stub, while Unity uses it to tie the console
        /// message to that object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", null);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", null);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}
