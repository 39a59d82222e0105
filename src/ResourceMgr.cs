/*
 * Builds lower-cased asset bundle paths from fixed folder prefixes and hands each load to
 * AssetBundleLoader, which calls back when the asset is ready. Sprites are loaded by atlas. The
 * first request for an atlas loads all its assets and caches its sprites by name, and later
 * requests for that atlas are answered from the cache. It also reads text files relative to the
 * persistent path.
 */
using UnityEngine;
using System.Collections.Generic;
using AssetBundles;
using System.IO;

public static class ResourceMgr
{
    public static bool shouldSyncWithServer = true;
    public static List<string> IgnoreFolder_CopyTo_PersistentPath = new List<string>()
    {
        Utility.AssetBundlesOutputPath,
        "Audio",
    };

    public const string GAME_RESOURCE_PATH = "assets/abres/game/gamereource/";
    public const string UI_RESOURCE_PATH = "assets/abres/ui/prefabs/";
    public const string UI_ATLAS_PATH = "assets/abres/ui/atlas/";
    private static Dictionary<string, Dictionary<string, Sprite>> atlasCache = new Dictionary<string, Dictionary<string, Sprite>>();

    public static void loadGameObjectAsync(string resPath, LoadAssetCallback fn)
    {
        // Only the relative part is lower-cased: "Hero/Knight" gives
        // assets/abres/game/gamereource/hero/knight, and the asset name adds .prefab.
        resPath = GAME_RESOURCE_PATH + resPath.ToLower();
        AssetBundleLoader.Instance.LoadAssetAsync(resPath, resPath + ".prefab", fn, false);
    }

    public static void loadUIAsync(string resPath, LoadAssetCallback fn)
    {
        resPath = UI_RESOURCE_PATH + resPath.ToLower();
        AssetBundleLoader.Instance.LoadAssetAsync(resPath, resPath + ".prefab", fn, false);
    }

    public static void loadAssetAsync(string resPath, LoadAssetCallback fn)
    {
        // The bundle name is lower-cased, but the asset name keeps the caller's case.
        AssetBundleLoader.Instance.LoadAssetAsync(resPath.ToLower(), resPath + ".prefab", fn, false);
    }

    public static void loadSpriteAsync(string resPath, LoadSpriteCallback fn)
    {
        Dictionary<string, Sprite> sprites;
        // The text after the last slash is the sprite name and the text before it is the atlas:
        // "Common/Icons/coin" gives atlas common/icons and sprite coin. A path with no slash makes
        // pos -1, and Substring(0, -1) then throws.
        int pos = resPath.LastIndexOf('/');
        string spName = resPath.Substring(pos + 1);
        string atlasPath = resPath.Substring(0, pos).ToLower();
        // A cached atlas answers at once; a sprite not in it is reported as on the first load.
        if (atlasCache.TryGetValue(atlasPath, out sprites))
        {
            Sprite cached;
            if (sprites.TryGetValue(spName, out cached))
                fn(cached);
            else
                SampleDebuger.LogError("ResourceMgr.loadSpriteAsync: spName: " + spName + " not in resPath: " + UI_ATLAS_PATH + atlasPath);
            return;
        }

        resPath = UI_ATLAS_PATH + atlasPath;
        // Two requests made before the first load finishes both load the atlas, and the later
        // callback replaces the cached dictionary.
        AssetBundleLoader.Instance.LoadAllAssetAsync(resPath, resPath + ".png",  (Object[] objs)=>
                {
                    sprites = new Dictionary<string, Sprite>();
                    atlasCache[atlasPath] = sprites;
                    // The loop runs from the end of the array, so when sprite names repeat, the
                    // one nearest the start is kept.
                    for (int i = objs.Length - 1; i > -1; i--)
                    {
                        Sprite s = objs[i] as Sprite;
                        if (null == s)
                            continue;

                        sprites[s.name] = s;
                    }

                    Sprite tmp;
                    if (sprites.TryGetValue(spName, out tmp))
                        fn(tmp);
                    else
                        SampleDebuger.LogError("ResourceMgr.loadSpriteAsync: spName: " + spName + " not in resPath: " + resPath);
                }
                );
    }

    public static string getFilePrefixPath()
    {
        return Globals.persistentPath;
    }

    public static string getFilePath(string path)
    {
        return getFilePrefixPath() + "/" + path;
    }

    /// <summary>
    /// Any read failure gives an empty string, the same result as an empty file.
    /// </summary>
    public static string getTextFromFile(string fileName)
    {
        string result = string.Empty;

        string absPath = getFilePath(fileName);
        try
        {
            result = File.ReadAllText(absPath);
        }
        catch
        {
        }
        return result;
    }
}
