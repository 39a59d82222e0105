// Part of the plain stand-in of the Unity engine: Transform and RectTransform (the hierarchy and
// local/world placement) and RectTransformUtility.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    [NonSerialized] internal Transform m_Parent;
    [NonSerialized] internal List<Transform> m_Children = new List<Transform>();

    protected Transform() { }

    public Transform parent
    {
        get => m_Parent;
        set => SetParent(value, true);
    }

    public Transform root => m_Parent is null ? this : m_Parent.root;
    public int childCount => m_Children.Count;
    public Transform GetChild(int index) => m_Children[index];

    // A path of child names separated by '/'; inactive children are found too.
    public Transform Find(string path)
    {
        Transform t = this;
        foreach (string part in path.Split('/'))
        {
            t = t?.m_Children.Find(c => c.name == part);
        }
        return t;
    }

    // With worldPositionStays the world position and rotation are kept, else the local ones.
    public void SetParent(Transform p, bool worldPositionStays)
    {
        Vector3 pos = position;
        Quaternion rot = rotation;
        if (SetParentQuiet(p))
        {
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            PlayerLoop.Refresh(gameObject);
        }
    }

    internal bool SetParentQuiet(Transform p)
    {
        if (ReferenceEquals(p, m_Parent))
        {
            return false;
        }
        for (Transform t = p; !(t is null); t = t.m_Parent)
        {
            if (ReferenceEquals(t, this))
            {
                Debug.LogError("Cannot make " + name + " a child of itself or of its own children.");
                return false;
            }
        }
        if (!(m_Parent is null))
        {
            // A new root stays in the scene of the tree it leaves.
            gameObject.m_SceneHandle = root.gameObject.m_SceneHandle;
            m_Parent.m_Children.Remove(this);
        }
        m_Parent = p;
        p?.m_Children.Add(this);
        return true;
    }

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
        get => m_Parent is null ? localPosition : m_Parent.TransformPoint(localPosition);
        set => localPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => m_Parent is null ? localRotation : m_Parent.rotation * localRotation;
        set => localRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
    }

    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;
    public Vector3 forward => rotation * Vector3.forward;

    // About the local axis.
    public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
        return m_Parent is null ? inParent : m_Parent.TransformPoint(inParent);
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        Vector3 v = Quaternion.Inverse(localRotation) * ((m_Parent is null ? p : m_Parent.InverseTransformPoint(p)) - localPosition);
        return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
    }

    private static float Div(float a, float b) => b == 0f ? 0f : a / b;
}

// The rect is sizeDelta wide and high, centred on the pivot (its middle); anchoredPosition is the
// local x and y.
public sealed class RectTransform : Transform
{
    private RectTransform() { }

    public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

    public Vector2 anchoredPosition
    {
        get => localPosition;
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }

    // Bottom left, top left, top right, bottom right.
    public void GetWorldCorners(Vector3[] fourCornersArray)
    {
        float w = sizeDelta.x * 0.5f, h = sizeDelta.y * 0.5f;
        fourCornersArray[0] = TransformPoint(new Vector3(-w, -h));
        fourCornersArray[1] = TransformPoint(new Vector3(-w, h));
        fourCornersArray[2] = TransformPoint(new Vector3(w, h));
        fourCornersArray[3] = TransformPoint(new Vector3(w, -h));
    }
}

public static class RectTransformUtility
{
    // The canvas is an overlay: a screen point is a world point, whatever the camera.
    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
    {
        localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
        return true;
    }
}
