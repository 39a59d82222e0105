/*
 * Holds one process-wide Lua state, reached through getInstance, which creates the manager on
 * first call. The state is used to run Lua source and to call Lua functions. reloadLua builds a
 * new LuaScriptMgr and runs every .lua file in the required folder under the persistent path. It
 * then either runs again or forgets the optional files recorded by this instance, and does nothing
 * once isLoaded is set. Destroy closes the state and drops the singleton, so the next getInstance
 * returns a new, empty manager.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using LuaInterface;

public sealed class LuaManager
{
    private static string REQUIRE_LUA_FILE_PATH_PREFIX = "/scr/rl";

    private static string OPTIONAL_LUA_FILE_PATH_PREFIX = "/scr/ol";

    private static string UI_LUA_FILE_PATH_PREFIX = "/scr/ui";

    public GameLuaType luaType;

    private LuaManager()
    {
    }

    /// <summary>
    /// Returns false when the file does not exist. A load that throws is logged and still returns
    /// true. On success the name is mapped to its full path; recording a name that is already
    /// present throws after the file has run, and that error is logged.
    /// </summary>
    public bool loadOptionalLuaFile(string fileName)
    {
        var success = true;
        try
        {
            var dirPrefix = getAbsolutePathByDirName(OPTIONAL_LUA_FILE_PATH_PREFIX);

            string fullName = Path.Combine(dirPrefix, fileName);

            if (File.Exists(fullName))
            {
                loadFileToLuaState(fullName);

                loadedOptionLuaFileList.Add(fileName, fullName);
            }
            else
            {
                success = false;
            }
            return success;
        }
        catch (IOException e)
        {
            SampleDebuger.LogError(" Catch a error :" + e.ToString());
        }
        catch (Exception e)
        {
            SampleDebuger.LogError(" Catch a error :" + e.ToString());
        }
        return success;
    }

    /// <summary>
    /// Returns null while no state exists; otherwise it looks up the global function by name and
    /// returns all of its results.
    /// </summary>
    public object[] callFunction(string funcName, params object[] args)
    {
        if (mgr == null)
        {
            return null;
        }
        return mgr.GetLuaFunction(funcName).Call(args);
    }

    /// <summary>
    /// args[0] must be the Lua table that holds the method. It is passed on with the other
    /// arguments as the first argument, and only the first result is returned, or null when there
    /// is none.
    /// </summary>
    public object callObjFunc(string funcName, params object[] args)
    {
        LuaTable objLuaInstance = args[0] as LuaTable;
        LuaFunction objLuaFunc = objLuaInstance[funcName] as LuaFunction;
        object[] lm = objLuaFunc.Call(args);
        object returnValue = null;
        if (lm != null && lm.Length > 0)
        {
            returnValue = lm[0];
        }
        return returnValue;
    }

    public LuaFunction getFunction(string funcName)
    {
        return mgr.GetLuaFunction(funcName);
    }

    /// <summary>
    /// With flag true, every optional file recorded before the reload is run again in the new
    /// state. With false, the record is cleared.
    /// </summary>
    public void reloadLua(bool flag)
    {
        if (isLoaded == false)
        {
            mgr = new LuaScriptMgr();
            mgr.Start();
            loadLuaFileOnInitial();
            if (flag)
            {
                // A copy: each file leaves the list and is recorded again once it has run.
                foreach (KeyValuePair<string, string> pair in new List<KeyValuePair<string, string>>(loadedOptionLuaFileList))
                {
                    loadedOptionLuaFileList.Remove(pair.Key);
                    loadOptionalLuaFile(pair.Key);
                }
            }
            else
            {
                loadedOptionLuaFileList.Clear();
            }
            isLoaded = true;
        }
    }

    /// <summary>
    /// Reads the whole file as UTF-8 text and runs it in the current state, so mgr must already
    /// exist.
    /// </summary>
    private void loadFileToLuaState(string fileFullName)
    {
        var fs = File.OpenRead(fileFullName);
        var reader = new BinaryReader(fs);
        var buffer = reader.ReadBytes((int)fs.Length);
        var str = System.Text.Encoding.UTF8.GetString(buffer);
        reader.Close();
        fs.Close();
        mgr.DoString(str);
    }

    public string GetAbsolutePathByDirName(string dirPrefix)
    {
        return Globals.persistentPath + dirPrefix;
    }

    private string getAbsolutePathByDirName(string dirPrefix)
    {
        return Globals.persistentPath + dirPrefix;
    }

    /// <summary>
    /// Only files directly in the folder with the .lua extension are run, in the order GetFiles
    /// returns them. A missing folder is logged and leaves nothing loaded.
    /// </summary>
    private void loadLuaFileOnInitial()
    {
        try
        {
            var dirPrefix = getAbsolutePathByDirName(LuaManager.REQUIRE_LUA_FILE_PATH_PREFIX);

            DirectoryInfo dir = new DirectoryInfo(dirPrefix);

            FileInfo[] info = dir.GetFiles();

            foreach (var temp in info)
            {
                if (temp.Extension == ".lua")
                {
                    loadFileToLuaState(temp.FullName);
                }
            }
        }
        catch (IOException e)
        {
            SampleDebuger.LogError("Catch a error :" + e.ToString());
        }
        catch (Exception e)
        {
            SampleDebuger.LogError("Catch a error :" + e.ToString());
        }
    }

    //---------------------------------------------------------------
    // LuaGC
    //---------------------------------------------------------------
    public void luaGC()
    {
        if (mgr != null)
        {
            mgr.LuaGC();
        }
    }

    private static LuaManager _globalInstance = null;

    private bool isLoaded = false;

    public LuaScriptMgr mgr;

    private Dictionary<string, string> loadedOptionLuaFileList = new Dictionary<string, string>();

    public static LuaManager getInstance()
    {
        if (LuaManager._globalInstance == null)
        {
            LuaManager._globalInstance = new LuaManager();
        }
        return LuaManager._globalInstance;
    }

    public void Destroy()
    {
        if (mgr != null)
        {
            mgr.Close();
        }
        mgr = null;
        isLoaded = false;
        LuaManager._globalInstance = null;
    }

    /// <summary>
    /// Calls Lua's debug.traceback and returns its text, or an empty string when it returns
    /// nothing. It needs a live mgr.
    /// </summary>
    public static string PrintTraceback()
    {
        string result = string.Empty;

        object[] returnObj = LuaManager.getInstance().mgr.CallFunction("debug.traceback", new object[0]);
        if (returnObj != null && returnObj[0]!=null)
        {
            result = returnObj[0] as string;
        }
        return result;
    }

}
