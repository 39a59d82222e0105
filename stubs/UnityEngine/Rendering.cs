// Part of the plain stand-in of the Unity engine: rendering, not rebuilt. Materials and shaders
// keep the values set on them, nothing is drawn, every shader is supported, cameras project with
// a plain perspective; renderers, sprites and colliders hold their settings.
using System.Collections.Generic;

namespace UnityEngine;

public enum FilterMode
{
    Point,
    Bilinear,
    Trilinear
}

public enum RenderTextureFormat
{
    ARGB32 = 0,
    Default = 7
}

public enum CameraClearFlags
{
    Skybox = 1,
    SolidColor = 2,
    Depth = 3,
    Nothing = 4
}

public sealed class Shader : Object
{
    private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
    private static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

    private Shader() { }

    // One shader object per name; all are found.
    public static Shader Find(string name)
    {
        Shader s;
        if (!s_Shaders.TryGetValue(name, out s))
        {
            // An unknown name never gives null here, unlike Unity, where Shader.Find returns null
            // for a shader it cannot find.
            s_Shaders[name] = s = new Shader { name = name };
        }
        return s;
    }

    public bool isSupported => true;

    public static void SetGlobalColor(string name, Color value) => s_Globals[name] = value;
    public static Color GetGlobalColor(string name) => s_Globals.TryGetValue(name, out object v) && v is Color c ? c : default(Color);
    public static void SetGlobalFloat(string name, float value) => s_Globals[name] = value;
    public static float GetGlobalFloat(string name) => s_Globals.TryGetValue(name, out object v) && v is float f ? f : 0f;
}

// Keeps every property set on it, by name.
public class Material : Object
{
    private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

    public Material(Shader shader)
    {
        this.shader = shader;
        name = shader == null ? "" : shader.name;
    }

    public Material(Material source)
    {
        shader = source.shader;
        name = source.name;
        m_Values = new Dictionary<string, object>(source.m_Values);
    }

    public Shader shader { get; set; }

    public void SetFloat(string name, float value) => m_Values[name] = value;
    public float GetFloat(string name) => Get<float>(name);
    public void SetVector(string name, Vector4 value) => m_Values[name] = value;
    public Vector4 GetVector(string name) => Get<Vector4>(name);
    public void SetColor(string name, Color value) => m_Values[name] = value;
    public Color GetColor(string name) => Get<Color>(name);
    public void SetTexture(string name, Texture value) => m_Values[name] = value;
    private T Get<T>(string name) => m_Values.TryGetValue(name, out object v) && v is T t ? t : default(T);
}

public class Texture : Object
{
    public int width { get; set; }
    public int height { get; set; }
    public FilterMode filterMode { get; set; }
}

// A blank placeholder: the art is not loaded.
public sealed class Texture2D : Texture
{
    public Texture2D(int width, int height)
    {
        this.width = width;
        this.height = height;
    }
}

public sealed class RenderTexture : Texture
{
    public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
    {
        this.width = width;
        this.height = height;
        this.depth = depth;
        this.format = format;
    }

    public static RenderTexture active { get; set; }
    public int depth { get; set; }
    public RenderTextureFormat format { get; set; }

    /// <summary>
    /// Release, ReleaseTemporary and Graphics.Blit do nothing here. GetTemporary makes a fresh
    /// texture on each call rather than reusing pooled ones as Unity does.
    /// </summary>
    public void Release() { }

    public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) =>
        new RenderTexture(width, height, depthBuffer, format);

    public static void ReleaseTemporary(RenderTexture temp) { }
}

public static class Graphics
{
    public static void Blit(Texture source, RenderTexture dest) { }

    public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
}

public sealed class Sprite : Object
{
    internal Sprite(string name, Texture2D texture)
    {
        this.name = name;
        this.texture = texture;
    }

    public Texture2D texture { get; }
}

// The tint and alpha a Graphic's cross-fades set; nothing is drawn.
public sealed class CanvasRenderer
{
    private Color m_Color = Color.white;

    public Color GetColor() => m_Color;
    public void SetColor(Color color) => m_Color = color;
    public float GetAlpha() => m_Color.a;
    public void SetAlpha(float alpha) => m_Color.a = alpha;
}

// A profiler marker: does nothing here.
public static class UISystemProfilerApi
{
    public static void AddMarker(string name, Object obj) { }
}

public class Camera : Behaviour
{
    public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
    public int cullingMask = -1;
    public RenderTexture targetTexture;
    public float fieldOfView = 60f;
    public float nearClipPlane = 0.3f;

    // The first enabled camera on an active object tagged "MainCamera".
    public static Camera main
    {
        get
        {
            foreach (GameObject go in GameObject.s_Live)
            {
                Camera cam = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                if (cam != null && cam.enabled)
                {
                    return cam;
                }
            }
            return null;
        }
    }

    public float aspect => (float)PixelWidth / PixelHeight;

    private int PixelWidth => targetTexture == null ? Screen.width : targetTexture.width;
    private int PixelHeight => targetTexture == null ? Screen.height : targetTexture.height;
    private float TanHalfFov => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

    // The settings, the world placement and the layer, as Unity copies them.
    public void CopyFrom(Camera other)
    {
        clearFlags = other.clearFlags;
        cullingMask = other.cullingMask;
        targetTexture = other.targetTexture;
        fieldOfView = other.fieldOfView;
        nearClipPlane = other.nearClipPlane;
        transform.position = other.transform.position;
        transform.rotation = other.transform.rotation;
        gameObject.layer = other.gameObject.layer;
    }

    public void Render() { }

    // x and y from 0 to 1 across the view, z the distance in front of the camera.
    public Vector3 WorldToViewportPoint(Vector3 position)
    {
        Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        float d = (v.z == 0f ? 1e-6f : v.z) * TanHalfFov;
        return new Vector3(0.5f + 0.5f * v.x / (d * aspect), 0.5f + 0.5f * v.y / d, v.z);
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 vp = WorldToViewportPoint(position);
        return new Vector3(vp.x * PixelWidth, vp.y * PixelHeight, vp.z);
    }

    // From the near plane through the screen point.
    public Ray ScreenPointToRay(Vector3 pos)
    {
        Vector3 dir = transform.rotation * new Vector3((pos.x / PixelWidth * 2f - 1f) * TanHalfFov * aspect, (pos.y / PixelHeight * 2f - 1f) * TanHalfFov, 1f);
        return new Ray(transform.position + dir * nearClipPlane, dir);
    }
}

// material and sharedMaterial are one slot here.
public class Renderer : Component
{
    public bool enabled = true;
    public string sortingLayerName = "Default";
    public int sortingOrder;

    public Material sharedMaterial { get; set; }

    public Material material
    {
        // Unlike Unity, reading material does not make a per-renderer copy of sharedMaterial, so a
        // change made through it reaches every renderer that shares that material.
        get => sharedMaterial;
        set => sharedMaterial = value;
    }
}

public class MeshRenderer : Renderer { }

public class Collider : Component
{
    public bool enabled = true;
}

public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;
}

public class SphereCollider : Collider
{
    public Vector3 center;
    public float radius = 0.5f;
}
