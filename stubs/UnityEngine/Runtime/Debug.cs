// Stand-in for Unity's Debug (UnityEngine.CoreModule): logs to the console, drawing is a no-op.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void Log(object message, Object context) => System.Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => System.Console.WriteLine(string.Format(format, args));
        public static void LogWarning(object message) => System.Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => System.Console.WriteLine("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => System.Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => System.Console.Error.WriteLine("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(System.Exception exception) => System.Console.Error.WriteLine("Exception: " + exception);
        public static void LogException(System.Exception exception, Object context) => LogException(exception);
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
        public static bool isDebugBuild => true;
    }
}
