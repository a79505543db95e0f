// Stand-in for the game engine: log output, one line per message on standard output.
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message) => System.Console.Out.WriteLine("[" + kind + "] " + (message ?? "Null"));
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        // The stack trace without the reflection frames through which the engine called the script.
        public static void LogException(System.Exception exception) =>
            Write("Exception", string.Join("\n", exception.ToString().Split('\n').Where(l => !l.TrimStart().StartsWith("at System.Reflection.")).Select(l => l.TrimEnd('\r'))));
    }
}
