// Stand-in for UnityEngine.Debug (Unity engine): logs kept in memory; errors also go to stderr.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }

        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) { Write(LogType.Log, message); }

        public static void Log(object message, Object context) { Write(LogType.Log, message); }

        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }

        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogError(object message, Object context) { Write(LogType.Error, message); }

        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message);
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

        public static void DrawRay(Vector3 start, Vector3 dir) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        public static void Break() { }

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            EngineHost.AddLog(type, text);
        }
    }

    // Stand-in for UnityEngine.LogType.
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    // Stand-in for UnityEngine.ILogger.
    public interface ILogger
    {
        bool logEnabled { get; set; }

        void Log(object message);
    }

    // Stand-in for UnityEngine.Logger.
    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;

        public void Log(object message)
        {
            if (logEnabled) Debug.Log(message);
        }
    }
}
