using System.Collections.Generic;
using UnityEngine;
using Lockstep;

public static class PhysicsUtility
{
    /// <summary>
    /// One node per enabled BoxCollider (center, half of size on x/z) and SphereCollider
    /// (center x/z, radius) of the object, attached to root.
    /// </summary>
    public static List<ColliderNode> createColliderNode(GameObject go, ColliderRoot root)
    {
        var list = new List<ColliderNode>();
        foreach (var box in go.GetComponents<BoxCollider>())
        {
            if (!box.enabled) continue;
            var half = new Vector2d(box.size.x * 0.5f, box.size.z * 0.5f);
            list.Add(new ColliderNode(root, new Vector2d(box.center), half));
        }
        foreach (var sphere in go.GetComponents<SphereCollider>())
        {
            if (!sphere.enabled) continue;
            list.Add(new ColliderNode(root, new Vector2d(sphere.center), FixedMath.Create(sphere.radius)));
        }
        return list;
    }
}
