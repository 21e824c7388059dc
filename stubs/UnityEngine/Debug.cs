// Stand-in for UnityEngine's Debug and StackTraceUtility (Unity engine), written for this project's scripts.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object inMessage)
        {
            Console.WriteLine(Text(inMessage));
        }

        public static void LogWarning(object inMessage)
        {
            Console.WriteLine("Warning: " + Text(inMessage));
        }

        public static void LogError(object inMessage)
        {
            Console.WriteLine("Error: " + Text(inMessage));
        }

        public static void DrawLine(Vector3 inStart, Vector3 inEnd, Color inColor)
        {
        }

        // A script's exception is logged and the frame goes on, as in the engine.
        internal static void LogException(Exception inException)
        {
            Console.WriteLine("Exception: " + inException);
        }

        static string Text(object inMessage)
        {
            return inMessage == null ? "Null" : inMessage.ToString();
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return Environment.StackTrace;
        }
    }
}
