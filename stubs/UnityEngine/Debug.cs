// Stand-in for UnityEngine.Debug (Unity's engine is absent): messages go to Application.logMessageReceived,
// which the host prints; lines and rays drawn for the scene view are not shown.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>A development build logs Log.Debug's lines on its own; the host decides which it runs as.</summary>
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) { Application.Log(message?.ToString() ?? "Null", "", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message?.ToString() ?? "Null", "", LogType.Warning); }
        public static void LogError(object message) { Application.Log(message?.ToString() ?? "Null", "", LogType.Error); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color)) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception); }
    }

    public enum LogType { Error, Warning, Log, Exception }
}
