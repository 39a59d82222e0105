// Part of the plain stand-in of the Unity engine: Standard Assets' PostEffectsBase, the base of
// the image effects. Every shader counts as supported here.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects;

public class PostEffectsBase : MonoBehaviour
{
    protected bool isSupported = true;

    // A material for shader s, reusing m2Create when it already uses s; null (and the effect
    // unsupported and disabled) without a shader.
    protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        if (s == null)
        {
            Debug.Log("Missing shader in " + ToString());
            isSupported = false;
            enabled = false;
            return null;
        }
        if (m2Create != null && m2Create.shader == s)
        {
            return m2Create;
        }
        return new Material(s);
    }

    public virtual bool CheckResources()
    {
        Debug.LogWarning("CheckResources () for " + ToString() + " should be overwritten.");
        return isSupported;
    }

    protected void Start()
    {
        CheckResources();
    }

    protected bool CheckSupport(bool needDepth)
    {
        isSupported = true;
        return true;
    }

    protected void ReportAutoDisable()
    {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
    }
}
