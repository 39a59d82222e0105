/*
 * When enabled, it recenters on its parent, then shifts moveDis toward the main camera.
 */
using UnityEngine;

public class FaceToCamera : MonoBehaviour
{
    public float moveDis;
    void OnEnable()
    {
        transform.localPosition = Vector3.zero;
        transform.position -= Camera.main.transform.forward * moveDis;
    }
}
