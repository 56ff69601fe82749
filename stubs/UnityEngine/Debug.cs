// Stand-in for Unity: Debug prints to the console (errors and exceptions to standard error).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Output goes to the process's standard streams with plain prefixes, not to Unity's console,
    /// and carries no stack trace.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.Out.WriteLine(format, args);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
