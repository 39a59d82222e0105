// Part of the plain stand-in of the Unity engine: Debug (console log), Application (data path,
// the log event), SystemInfo and Screen.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine;

public enum LogType
{
    Error,
    Assert,
    Warning,
    Log,
    Exception
}

// Thread-safe: the sockets log from their own threads.
public static class Debug
{
    private static readonly object s_Lock = new object();

    public static void Log(object message) => Write(LogType.Log, message);
    public static void LogWarning(object message) => Write(LogType.Warning, message);
    public static void LogError(object message) => Write(LogType.Error, message);

    public static void LogException(Exception exception) =>
        Emit(LogType.Exception, "[Error] ", exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

    private static void Write(LogType type, object message)
    {
        string text = message is null ? "Null" : message.ToString();
        string stack = type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, false).ToString();
        Emit(type, type == LogType.Log ? "[Log] " : (type == LogType.Warning ? "[Warning] " : "[Error] "), text, stack);
    }

    private static void Emit(LogType type, string prefix, string condition, string stackTrace)
    {
        lock (s_Lock)
        {
            Console.WriteLine(prefix + condition);
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}

public static class Application
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static event LogCallback logMessageReceived;

    // PERSISTENT_DATA_PATH, or ./data, as a full path.
    public static string persistentDataPath
    {
        // Unity gives a fixed folder for the application on each platform. Here only the
        // environment variable decides the path, or else "./data" resolved against the working
        // directory, so runs started from different directories keep separate data.
        get
        {
            string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
            return Path.GetFullPath(string.IsNullOrEmpty(path) ? "./data" : path);
        }
    }

    internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
        logMessageReceived?.Invoke(condition, stackTrace, type);
}

public static class SystemInfo
{
    private static string s_Id;

    // A hex SHA-1 of /etc/machine-id (or of the machine name): fixed per machine.
    public static string deviceUniqueIdentifier
    {
        get
        {
            if (s_Id == null)
            {
                string seed = Environment.MachineName;
                try
                {
                    seed = File.ReadAllText("/etc/machine-id").Trim();
                }
                catch (Exception) { }
                s_Id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
            return s_Id;
        }
    }

    public static string deviceModel => RuntimeInformation.OSDescription + " " + RuntimeInformation.OSArchitecture;
}

public static class Screen
{
    /// <summary>
    /// The size is fixed at 1280 by 720, unlike Unity, which reports the current window or screen
    /// size in pixels.
    /// </summary>
    public static int width => 1280;
    public static int height => 720;
}
