// Part of the plain stand-in of the Unity engine: AssetBundle, read from plain-text bundle files.
//
// Format: UTF-8 text, one file per bundle holding any number of assets, one statement a line,
// indentation free, blank lines and '#' lines skipped.
//   prefab <asset name>   starts a prefab; the root object takes the file name without extension
//   object <path>         an object of that prefab by its path under the root ("Btn_OK/Text"),
//                         after its parent
//   active = false        after prefab/object: the object's active flag
//   component <type>      adds a component to the last object: an engine type or a game script,
//                         by simple or full name
//   <member> = <value>    sets a field or property of the last component
//   atlas <name>.png      starts a sprite atlas (a blank placeholder texture)
//   sprite <name>         a sprite of that atlas
// Values: numbers, true/false, enum names, "x y [z]" vectors, "r g b [a]" colours, "t v, t v"
// curves, text to the end of the line, "@path" the object there (or its Transform, or its
// component of the member's type), "@" the root. Members are set once the prefab is built, so
// references may point forward.
//
// Example (the bundle file AssetBundles/assets/abres/ui/prefabs/commonui/ui_warningbox):
//   prefab UI_WarningBox.prefab
//     component RectTransform
//       sizeDelta = 600 300
//     component Image
//       color = 0 0 0 0.8
//   object Content
//     component RectTransform
//       anchoredPosition = 0 40
//     component Text
//       text = Something went wrong
//   object Btn_OK
//     component RectTransform
//       anchoredPosition = 0 -100
//     component Image
//     component Button
//   object Btn_OK/Text
//     component RectTransform
//     component Text
//       text = OK
//
// A loaded prefab is a template outside any scene (never active, updated or found); Instantiate
// makes live copies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class AssetBundleCreateRequest : AsyncOperation
{
    public AssetBundle assetBundle { get; internal set; }
}

public class AssetBundleRequest : AsyncOperation
{
    public Object asset { get; internal set; }
    public Object[] allAssets { get; internal set; }
}

public sealed class AssetBundle : Object
{
    private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
    private readonly List<(string Name, Object Asset)> m_Assets = new List<(string, Object)>();
    private readonly List<Sprite> m_Sprites = new List<Sprite>();
    private GameObject m_Root;
    private GameObject m_Object;
    private Component m_Component;
    private Texture2D m_Atlas;
    private readonly List<Action> m_Pending = new List<Action>();

    private AssetBundle() { }

    // Null, with an error logged, when the file is missing.
    public static AssetBundle LoadFromFile(string path)
    {
        if (!File.Exists(path))
        {
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }
        var bundle = new AssetBundle { name = Path.GetFileName(path) };
        string[] lines = File.ReadAllLines(path);
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            int at = i + 1;
            bundle.Read(line, e => Debug.LogError(path + ":" + at + ": " + e));
        }
        bundle.EndPrefab();
        return bundle;
    }

    public static AssetBundleCreateRequest LoadFromFileAsync(string path)
    {
        var request = new AssetBundleCreateRequest();
        request.Work = () => request.assetBundle = LoadFromFile(path);
        return request;
    }

    // By full asset name or file name, with or without extension, ignoring case.
    public Object LoadAsset(string name)
    {
        foreach (var a in m_Assets)
        {
            if (Same(a.Name, name) || Same(Path.GetFileName(a.Name), Path.GetFileName(name))
                || Same(Path.GetFileNameWithoutExtension(a.Name), name))
            {
                return a.Asset;
            }
        }
        return null;
    }

    private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public AssetBundleRequest LoadAssetAsync(string name)
    {
        var request = new AssetBundleRequest();
        request.Work = () => request.asset = LoadAsset(name);
        return request;
    }

    // The prefabs and the atlases' sprites.
    public Object[] LoadAllAssets() => m_Assets.Select(a => a.Asset).OfType<GameObject>().Cast<Object>().Concat(m_Sprites).ToArray();

    public AssetBundleRequest LoadAllAssetsAsync()
    {
        var request = new AssetBundleRequest();
        request.Work = () =>
        {
            request.allAssets = LoadAllAssets();
            request.asset = request.allAssets.FirstOrDefault();
        };
        return request;
    }

    public void Unload(bool unloadAllLoadedObjects)
    {
        m_Destroyed = true;
    }

    private void Read(string line, Action<string> error)
    {
        int sp = line.IndexOfAny(new[] { ' ', '\t', '=' });
        string word = sp < 0 ? line : line.Substring(0, sp);
        string rest = sp < 0 ? "" : line.Substring(sp).Trim();
        try
        {
            if (line.Length == 0 || line[0] == '#')
            {
                return;
            }
            if (rest.StartsWith("="))
            {
                Assign(word, rest.Substring(1).Trim(), error);
            }
            else if (word == "prefab" || word == "atlas")
            {
                EndPrefab();
                if (word == "atlas")
                {
                    m_Atlas = new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(rest) };
                }
                m_Root = m_Object = word == "prefab" ? new GameObject(Path.GetFileNameWithoutExtension(rest), true) : null;
                m_Assets.Add((rest, word == "prefab" ? m_Root : m_Atlas));
            }
            else if (word == "object" && m_Root != null)
            {
                int slash = rest.LastIndexOf('/');
                Transform parent = slash < 0 ? m_Root.transform : m_Root.transform.Find(rest.Substring(0, slash));
                m_Object = new GameObject(rest.Substring(slash + 1), true);
                m_Object.transform.SetParentQuiet(parent ?? throw new Exception("no parent object for " + rest));
                m_Component = null;
            }
            else if (word == "component" && m_Object != null)
            {
                m_Component = null;
                m_Component = m_Object.AddComponentQuiet(FindType(rest) ?? throw new Exception("no component type " + rest), true);
            }
            else if (word == "sprite" && m_Atlas != null)
            {
                m_Sprites.Add(new Sprite(rest, m_Atlas));
            }
            else
            {
                throw new Exception("cannot read: " + line);
            }
        }
        catch (Exception e)
        {
            error(e.Message);
        }
    }

    private void Assign(string member, string value, Action<string> error)
    {
        if (m_Component == null)
        {
            GameObject go = m_Object ?? throw new Exception("no object for " + member);
            go.m_ActiveSelf = member == "active" ? bool.Parse(value) : throw new Exception("no object setting " + member);
            return;
        }
        Component target = m_Component;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(member, flags);
            PropertyInfo prop = field == null ? t.GetProperty(member, flags) : null;
            if (field != null || prop?.CanWrite == true)
            {
                Type type = field?.FieldType ?? prop.PropertyType;
                m_Pending.Add(() =>
                {
                    try
                    {
                        object v = Parse(value, type);
                        if (field != null)
                        {
                            field.SetValue(target, v);
                        }
                        else
                        {
                            prop.SetValue(target, v);
                        }
                    }
                    catch (Exception e)
                    {
                        error(member + ": " + (e.InnerException ?? e).Message);
                    }
                });
                return;
            }
        }
        throw new Exception("no member " + member + " on " + target.GetType().Name);
    }

    private void EndPrefab()
    {
        m_Pending.ForEach(a => a());
        m_Pending.Clear();
        m_Root = m_Object = null;
        m_Component = null;
        m_Atlas = null;
    }

    private object Parse(string s, Type t)
    {
        if (t == typeof(string))
        {
            return s;
        }
        if (t.IsEnum)
        {
            return Enum.Parse(t, s, true);
        }
        if (t.IsPrimitive)
        {
            return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
        if (s.StartsWith("@"))
        {
            string path = s.Substring(1);
            Transform tr = path.Length == 0 ? m_Root.transform : m_Root.transform.Find(path);
            GameObject go = tr?.gameObject ?? throw new Exception("no object at @" + path);
            return t.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(t);
        }
        if (t == typeof(AnimationCurve))
        {
            return new AnimationCurve(s.Split(',').Select(k => Floats(k)).Select(f => new Keyframe(f[0], f[1])).ToArray());
        }
        float[] n = Floats(s);
        float At(int i, float otherwise) => i < n.Length ? n[i] : otherwise;
        if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
        if (t == typeof(Vector3)) return new Vector3(n[0], n[1], At(2, 0f));
        if (t == typeof(Color)) return new Color(n[0], n[1], n[2], At(3, 1f));
        throw new Exception("cannot read a " + t.Name + " from " + s);
    }

    private static float[] Floats(string s) => s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
        .Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();

    // A component type by full or simple name, in any loaded assembly.
    private static Type FindType(string name)
    {
        Type found;
        if (!s_Types.TryGetValue(name, out found))
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                found = found ?? types.FirstOrDefault(x => x != null && (x.FullName == name || x.Name == name) && typeof(Component).IsAssignableFrom(x));
            }
            s_Types[name] = found;
        }
        return found;
    }
}
