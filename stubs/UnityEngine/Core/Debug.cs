// Stand-in for UnityEngine.Debug (Unity engine): logs kept in memory; errors also go to stderr.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        /// <summary>
        /// Both overloads do nothing here, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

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
}
