/*
 * Lazy singleton that owns the app's Version and persists it as text in version.txt. Setting
 * curVersion writes the file when the string changes. parseVersion loads it from the persistent
 * data path, logging failures rather than throwing.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class VersionManager
{
    public const string Version_File_Name = "version.txt";
    public const string Version_File_Path_Name = "/version.txt";
    private static VersionManager _instance;

    public static VersionManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VersionManager();
            }
            return _instance;
        }
    }

    private Version _version = new Version();

    public Version version
    {
        get { return _version; }
    }

    public string curVersion
    {
        get { return version.curVersion; }
        set
        {
            if (_version.curVersion != value)
            {
                _version.curVersion = value;
                saveVersion(Globals.persistentPath + Version_File_Path_Name);
            }
        }
    }

    public float getVersionNum()
    {
        // The packed integer is returned as a float.
        return version.ToNumber();
    }

    public string getVersionUrl()
    {
        return curVersion.Replace(".", "_");
    }

    public void saveVersion(string path)
    {
        // Overwrites the whole file with the UTF-8 bytes of the version string.
        File.WriteAllBytes(path, Encoding.UTF8.GetBytes(_version.ToString()));
    }

    public void parseVersion()
    {
        try
        {
            byte[] fb = File.ReadAllBytes(Application.persistentDataPath + Version_File_Path_Name);
            if (fb != null)
            {
                string ver = Encoding.UTF8.GetString(fb);
                // A missing file or a parse error from the Version setter lands in the catch
                // below.
                _version.curVersion = ver;
            }
        }
        catch (Exception e)
        {
            SampleDebuger.LogError("parseVersion error " + e);
        }
    }
}
