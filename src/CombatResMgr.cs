using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the prefabs a combat shows, the players' heroes and the projectile, reporting the second
/// half of the loading bar, and starts the combat once they are in.
/// </summary>
public class CombatResMgr
{
    private static CombatResMgr _instance;

    public static CombatResMgr instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new CombatResMgr();
            }
            return _instance;
        }
    }

    private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
    private bool _started;

    /// <summary>
    /// Loads what is not loaded yet; the combat starts only the first time all is in.
    /// </summary>
    public void init()
    {
        List<string> paths = new List<string> { ProjectileCtrl.Prefab_Path };
        foreach (PlayerGameInfo info in CombatMgr.instance.msgHelper.getPlayersInfo())
        {
            string model = HeroConfigData.get(info.heroId).model;
            if (!paths.Contains(model))
                paths.Add(model);
        }
        paths.RemoveAll((string path) => _prefabs.ContainsKey(path));
        if (paths.Count == 0)
        {
            onLoaded();
            return;
        }
        int loaded = 0;
        foreach (string path in paths)
        {
            string resPath = path;
            ResourceMgr.loadGameObjectAsync(resPath, (Object obj) =>
            {
                _prefabs[resPath] = obj as GameObject;
                LoadProgressBar.updateProgress((float)++loaded / paths.Count, LoadingType.Resource);
                if (loaded == paths.Count)
                    onLoaded();
            });
        }
    }

    private void onLoaded()
    {
        LoadProgressBar.updateProgress(1f, LoadingType.Resource);
        if (!_started)
        {
            _started = true;
            CombatMgr.instance.startCombat();
        }
    }

    /// <summary>
    /// A copy in the scene, or null while the prefab is still loading.
    /// </summary>
    public GameObject instantiate(string path)
    {
        GameObject prefab;
        if (!_prefabs.TryGetValue(path, out prefab))
            return null;
        return Object.Instantiate(prefab);
    }

    public void destroy()
    {
        _instance = null;
    }
}
