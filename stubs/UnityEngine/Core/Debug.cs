// Stand-in for the Unity engine's log (UnityEngine.Debug, LogType): each message goes to the host's log and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log(object message) { Write(Text(message), "", LogType.Log); }

        public static void LogWarning(object message) { Write(Text(message), "", LogType.Warning); }

        public static void LogError(object message) { Write(Text(message), "", LogType.Error); }

        public static void LogException(Exception exception)
        {
            // the game's frames only, without the engine's reflection call that ran them
            string stackTrace = exception.StackTrace ?? "";
            int cut = stackTrace.IndexOf("   at System.Reflection.");
            if (cut > 0) stackTrace = stackTrace.Substring(0, cut).TrimEnd();
            Write(exception.GetType().Name + ": " + exception.Message, stackTrace, LogType.Exception);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Log) Host.Log(condition);
            else if (type == LogType.Exception) Host.Log("[Exception] " + condition + "\n" + stackTrace);
            else Host.Log("[" + type + "] " + condition);
            Application.Dispatch(condition, stackTrace, type);
        }
    }
}
