// Stand-in for the Unity engine (not the real engine): logging. Log goes to standard output,
// errors and exceptions to standard error.
using System;

namespace UnityEngine;

public static class Debug
{
    public static void Log(object message) => Console.Out.WriteLine(message?.ToString() ?? "Null");

    public static void LogError(object message) => Console.Error.WriteLine("Error: " + (message?.ToString() ?? "Null"));

    public static void LogException(Exception exception) => Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
}
