// Stand-in for Unity's API (debug): only the members the game's scripts call; not Unity's code.
using System;

namespace UnityEngine
{
    // One line each on standard output: "[Log] msg", "[Warning] msg", "[Error] msg".
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        // As Unity reports an exception thrown by a script: one error line, the stack on standard error.
        internal static void LogException(Exception e)
        {
            Write("Error", e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        private static void Write(string level, object message)
        {
            Console.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
        }
    }
}
