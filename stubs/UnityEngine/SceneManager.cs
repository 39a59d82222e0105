// Part of the plain stand-in of the Unity engine: UnityEngine.SceneManagement. There are no scene
// files: a load destroys the roots not kept by DontDestroyOnLoad, makes the new scene active and
// raises sceneLoaded, whose handlers (the host) build the scene's objects.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode
{
    Single = 0,
    Additive = 1
}

public struct Scene
{
    internal Scene(string name, int handle)
    {
        this.name = name;
        this.handle = handle;
    }

    public string name { get; }
    public int handle { get; }
}

public static class SceneManager
{
    internal const int DontDestroyHandle = -1;
    private static Scene s_Active = new Scene("", 0);

    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

    public static Scene GetActiveScene() => s_Active;

    // Loads now.
    public static void LoadScene(string sceneName) => Load(sceneName);

    // Loads at the start of the next frame; the operation is then done.
    public static AsyncOperation LoadSceneAsync(string sceneName)
    {
        var op = new AsyncOperation();
        op.Work = () => Load(sceneName);
        return op;
    }

    private static void Load(string sceneName)
    {
        foreach (GameObject go in GameObject.s_Live.ToArray())
        {
            if (go.transform.parent is null && go.m_SceneHandle != DontDestroyHandle)
            {
                PlayerLoop.DestroyNow(go);
            }
        }
        s_Active = new Scene(sceneName, s_Active.handle + 1);
        sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
    }
}
