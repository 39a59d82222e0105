using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class CommonUtil
{
    /// <summary>
    /// path is relative to root and may hold '/', e.g. "Btn_OK/Text". Null when nothing is there.
    /// </summary>
    public static T findChildComponent<T>(GameObject root, string path) where T : Component
    {
        Transform child = root.transform.Find(path);
        return null == child ? null : child.GetComponent<T>();
    }

    public static Text findChildText(GameObject root, string path)
    {
        return findChildComponent<Text>(root, path);
    }

    /// <summary>
    /// Replaces whatever listened before, so a reused dialog calls only its newest handler.
    /// </summary>
    public static void addSingleListenerToButton(Button btn, UnityAction call)
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(call);
    }

    /// <summary>
    /// Puts child under parent at the parent's origin, unrotated and unscaled.
    /// </summary>
    public static void resetToParent(GameObject child, GameObject parent)
    {
        Transform trans = child.transform;
        trans.SetParent(parent.transform, false);
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
    }
}
