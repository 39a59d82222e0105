using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by name behind the loading bar. The combat scene's bar keeps its second half for
/// the combat resources; other scenes fill the whole bar.
/// </summary>
public class LoadSceneUtil : SingletonForMono<LoadSceneUtil>
{
    public const string Login_Scene = "Login";
    public const string Hall_Scene = "Hall";
    public const string Combat_Scene = "Combat";

    /// <summary>
    /// Hides the cached UI first; onLoaded may be null.
    /// </summary>
    public void loadSceneAct(string sceneName, Action onLoaded)
    {
        UIMgr.cleanUI();
        if (null != LoadProgressBar.instance)
        {
            LoadProgressBar.instance.reset(sceneName == Combat_Scene);
        }
        StartCoroutine(loadScene(sceneName, onLoaded));
    }

    private IEnumerator loadScene(string sceneName, Action onLoaded)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName);
        while (!op.isDone)
        {
            LoadProgressBar.updateProgress(op.progress, LoadingType.Scence);
            yield return null;
        }
        LoadProgressBar.updateProgress(1f, LoadingType.Scence);
        if (null != onLoaded)
        {
            onLoaded();
        }
    }

    public bool isHallScene()
    {
        return SceneManager.GetActiveScene().name == Hall_Scene;
    }

    public bool isCombatScene()
    {
        return SceneManager.GetActiveScene().name == Combat_Scene;
    }
}
