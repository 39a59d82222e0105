/*
 * Applies the configured sorting layer and order to this object's MeshRenderer on Awake, in the
 * editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshOrderSetting : MonoBehaviour {
    public string layName;
    public int orderNum;

    private void Awake()
    {
        MeshRenderer m = gameObject.GetComponent<MeshRenderer>();
        m.sortingLayerName = layName;
        m.sortingOrder = orderNum;
    }
}
