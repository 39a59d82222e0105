using UnityEngine;

/// <summary>
/// The combat scene's models: the arena prefab is loaded under this object.
/// </summary>
public class SceneModelMgr : MonoBehaviour
{
    public string modelPath = "Scene/arena";
    private bool _loaded;

    /// <summary>
    /// Loads once, however often the combat is set up.
    /// </summary>
    public void init()
    {
        if (_loaded)
            return;
        _loaded = true;
        ResourceMgr.loadGameObjectAsync(modelPath, (Object obj) =>
        {
            CommonUtil.resetToParent(Instantiate(obj as GameObject), gameObject);
        });
    }
}
