using UnityEngine;

/// <summary>
/// The game's log calls, onto UnityEngine.Debug.
/// </summary>
public static class SampleDebuger
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// Tints the line with rich text in the console, e.g. "green".
    /// </summary>
    public static void LogColor(object message, string color)
    {
        Debug.Log("<color=" + color + ">" + message + "</color>");
    }
}
