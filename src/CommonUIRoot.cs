/*
 * Keeps one UI root alive across scene loads and hands its canvasRoot to UIMgr; any later copy
 * destroys its own object.
 */
using UnityEngine;

public class CommonUIRoot : MonoBehaviour
{
    private static CommonUIRoot _instance;
    /// <summary>
    /// UI根节点
    /// </summary>
    public Transform canvasRoot;

    private void Awake()
    {
        if (null != _instance)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        UIMgr.canvasRoot = canvasRoot;
    }
}
