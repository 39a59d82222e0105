/*
 * Drives a twist on a UI graphic's material, feeding it shrink and rotation values that grow with
 * the time since reset.
 */
using UnityEngine;

public class ImageTwist : MonoBehaviour
{
    public float shrinkSpeed = 1.0f;
    public float rotateSpeed = 0.05f;
    Material _mat;

    void Awake()
    {
        _mat = gameObject.GetComponent<UnityEngine.UI.Graphic>().material;
    }

    private float _startTime;
    public void reset()
    {
        _startTime = Time.time;
    }

    void Update()
    {
        float dis = Time.time - _startTime;
        // With the default shrinkSpeed of 1 the shrink stays 0. Until reset is called, time counts
        // from startup.
        float disScale = Mathf.Pow(shrinkSpeed, dis * dis) - 1;
        _mat.SetFloat("_curShrinkDis", disScale);
        _mat.SetFloat("_curRotRadians", rotateSpeed * dis);
    }
}
