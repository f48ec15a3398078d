// Stand-in for UnityEngine.Debug and Gizmos: log lines go to the console (errors to standard error); nothing is drawn.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Set by the host: false hides plain Log lines (warnings and errors still show).</summary>
        public static bool showLogs = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        public static void Log(object message) { if (showLogs) Console.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { if (showLogs) Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
        public static void LogException(Exception ex) { Console.Error.WriteLine("[exception] " + ex); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
