/*
 * Full-screen twist post effect that plays for 1.7 seconds, then runs a callback and disables
 * itself. fadeOut plays the curve forward from still to fully twisted, and fadeIn plays the same
 * curve backwards. Both go through onActive, which restarts the clock.
 */
using UnityEngine;
using System;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/Screen Twist")]
public class ScreenTwist : PostEffectsBase
{
    public Shader shader;
    private Material _Material;
    public Action callback;

    private float _startTime;
    private bool isFadeIn = false;
    public float shrinkSpeed = 8;
    public float rotateSpeed = 15;

    public static ScreenTwist getScreenTwist(Camera pCam)
    {
        // Returns null when the camera lacks the component.
        return pCam.GetComponent<ScreenTwist>();
    }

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

        float dis = Time.time - _startTime;
        if (isFadeIn)
            dis = 1.7f - dis;
        float disScale = Mathf.Pow(shrinkSpeed, dis * dis) - 1;

        _Material.SetFloat("_curShrinkDis", disScale);
        _Material.SetFloat("_curRotRadians", rotateSpeed * dis);
        Graphics.Blit(source, destination, _Material);

        // fadeIn finishes once the reversed time drops below 0, and fadeOut once it exceeds 1.7.
        if ((isFadeIn && dis < 0) || dis > 1.7f)
        {
            if (null != callback)
                callback();
            enabled = false;
        }
    }

    private void onActive(Action pAct = null)
    {
        if (!CheckResources())
        {
            if (null != pAct)
                pAct();
            return;
        }
        callback = pAct;
        enabled = true;
        _startTime = Time.time;
    }

    public void fadeOut(Action pAct = null)
    {
        isFadeIn = false;
        onActive(pAct);
    }

    public void fadeIn(Action pAct = null)
    {
        isFadeIn = true;
        onActive(pAct);
    }

    /** 将属性拷贝到新的脚本上 */
    public void clone(ScreenTwist other)
    {
        shader = other.shader;
    }

}
