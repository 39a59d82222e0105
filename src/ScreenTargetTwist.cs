/*
 * Post effect on the main camera that renders layer 10 through a hidden helper camera into a
 * half-size texture. It twists that image around a world point and composites the result over the
 * frame. The instance getter builds the helper camera once and binds it to the component already
 * on the main camera. onActive sets the target and restarts the timers, and OnRenderImage animates
 * until five seconds pass, then runs the callback and disables itself.
 */
using UnityEngine;
using System;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ScreenTargetTwist : PostEffectsBase
{
    private static ScreenTargetTwist _instance;
    public static ScreenTargetTwist instance
    {
        get
        {
            if (null == _instance)
            {
                /** 特殊处理，生成一个摄像机渲染特效层 */
                var twistCameraObj = new GameObject();
                twistCameraObj.name = "Camera_ScreenTargetTwist";
                CommonUtil.resetToParent(twistCameraObj, Camera.main.gameObject);
                var twistCamera = twistCameraObj.AddComponent<Camera>();
                twistCamera.CopyFrom(Camera.main);
                // Clears only depth and draws layer 10 alone; it stays disabled so it draws only
                // through the manual Render call below.
                twistCamera.clearFlags = CameraClearFlags.Depth;
                twistCamera.cullingMask = (1 << 10);
                twistCamera.enabled = false;
                twistCameraObj.SetActive(false);

                _instance = Camera.main.gameObject.GetComponent<ScreenTargetTwist>();
                _instance.twistCamera = twistCamera;
            }
            return _instance;
        }
    }
    public Shader shader;
    private Material _Material;
    public Action callback;

    public Camera twistCamera;
    private float _startTime;
    float curShrinkSpeed;
    float curRotateSpeed;
    public float shrinkSpeed = 1.0f;
    public float shrinkAcce = 0.0001f;
    public float rotateSpeed = 0.1f;
    public float rotateAcce = 0.0005f;

    public override bool CheckResources()
    {
        CheckSupport(false);
        _Material = CheckShaderAndCreateMaterial(shader, _Material);

        if (!isSupported)
            ReportAutoDisable();
        return isSupported;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (!CheckResources())
        {
            Graphics.Blit(source, destination);
            return;
        }

        var oldCamActive = RenderTexture.active;
        // Created lazily at half the source size and reused across frames.
        if (null == twistCamera.targetTexture)
            twistCamera.targetTexture = new RenderTexture(source.width / 2, source.height / 2, source.depth, source.format);
        // The previous active target is restored afterwards so later blits are unaffected.
        RenderTexture.active = twistCamera.targetTexture;
        twistCamera.Render();
        RenderTexture.active = oldCamActive;
        var screenTexture = twistCamera.targetTexture;

        float dis = Time.time - _startTime;
        // Speeds grow by a fixed step per rendered frame, so the curve depends on frame rate. For
        // example, shrink 1.0 plus 0.0001 over 100 frames gives 1.01, and at dis 2 the scale is
        // 1.01^4 − 1 ≈ 0.041.
        curShrinkSpeed += shrinkAcce;
        curRotateSpeed += rotateAcce;
        float disScale = Mathf.Pow(curShrinkSpeed, dis * dis) - 1;

        _Material.SetFloat("_curShrinkDis", disScale);
        _Material.SetFloat("_curRotRadians", curRotateSpeed * dis);

        RenderTexture midRT = RenderTexture.GetTemporary(source.width / 2, source.height / 2, source.depth, source.format);
        midRT.filterMode = FilterMode.Bilinear;
        // Pass 0 twists the layer image into midRT, which pass 1 reads as _TwistTex while drawing
        // over the full frame.
        Graphics.Blit(screenTexture, midRT, _Material, 0);
        _Material.SetTexture("_TwistTex", midRT);
        Graphics.Blit(source, destination, _Material, 1);
        RenderTexture.ReleaseTemporary(midRT);
        twistCamera.targetTexture.Release();

        if (dis > 5.0f)
        {
            if (null != callback)
                callback();
            enabled = false;
        }
    }

    public void onActive(Vector3 worldPos, Action pAct = null)
    {
        if (!CheckResources())
        {
            // When the effect is unsupported, the callback runs at once so the caller's
            // continuation still happens.
            if (null != pAct)
                pAct();
            return;
        }

        // Viewport coordinates come from the helper camera, which copied the main camera's
        // settings.
        _Material.SetVector("_TargetPos", twistCamera.WorldToViewportPoint(worldPos));

        curShrinkSpeed = shrinkSpeed;
        curRotateSpeed = rotateSpeed;
        callback = pAct;
        enabled = true;
        _startTime = Time.time;
    }

    /** 将属性拷贝到新的脚本上 */
    public void clone(ScreenTargetTwist other)
    {
        shader = other.shader;
    }

}
