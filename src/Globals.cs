using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Settings and the state of the logged-in player, shared by the login, the links and the hall.
/// </summary>
public static class Globals
{
    public static string persistentPath
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// The HTTP login server, set by the environment variable GAME_URL.
    /// </summary>
    public static string _url = Environment.GetEnvironmentVariable("GAME_URL") ?? "http://127.0.0.1:27000/";

    /// <summary>
    /// Shared with the server: a request's sign is the MD5 of this key and the command.
    /// </summary>
    public static string _Md5Key = "game_sign_key";

    public static string account;
    public static string charName = string.Empty;
    public static ulong charId;

    /// <summary>
    /// Sent as headers with every request after login.
    /// </summary>
    public static Dictionary<string, string> cookies = new Dictionary<string, string>();

    public static string gateway_address;
    public static string gateway_login_key;
    public static string room_address;
    public static string room_login_key;

    public static bool offlineMode;

    /// <summary>
    /// Lower-case hex digest of the UTF-8 bytes.
    /// </summary>
    public static string ToMd5(string str)
    {
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(str));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
