/*
 * Holds the canvas root for UI objects; cleanUI hides all its children but destroys none.
 */
using UnityEngine;

/// <summary>
/// UI管理类
/// </summary>
public static class UIMgr
{
    
    /// <summary>
    /// 当前画布
    /// </summary>
    public static Transform canvasRoot { get; set; }

    /// <summary>
    /// 清除UI缓存
    /// </summary>
    public static void cleanUI()
    {
        // Nothing to hide before a root has been set.
        if (null == canvasRoot)
        {
            return;
        }

        for (int i = canvasRoot.childCount - 1; i > -1; i--)
        {
            canvasRoot.GetChild(i).gameObject.SetActive(false);
        }
    }
}
