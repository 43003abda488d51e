// Plain stand-in for the Unity engine: Debug logging, written to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.WriteLine(Text(message));
        public static void LogError(object message) => Console.WriteLine(Text(message));
    }
}
