using Lockstep;

/// <summary>
/// One 2D shape of a root, a box or a circle, set in the root's local frame.
/// </summary>
public class ColliderNode
{
    public ColliderRoot root;
    /// <summary>The node's own switch; the root's isActive counts too.</summary>
    public bool active = true;
    public bool isBox;
    /// <summary>Center offset in the root's local frame.</summary>
    public Vector2d center;
    /// <summary>Half extents of a box.</summary>
    public Vector2d halfSize;
    /// <summary>Radius of a circle.</summary>
    public long radius;

    /// <summary>World placement taken by simulate: center, local x axis, displacement.</summary>
    public Vector2d worldPos;
    public Vector2d rotation;
    public Vector2d displacement;

    public ColliderNode(ColliderRoot root, Vector2d center, Vector2d halfSize)
    {
        this.root = root;
        this.center = center;
        this.halfSize = halfSize;
        isBox = true;
        simulate();
    }

    public ColliderNode(ColliderRoot root, Vector2d center, long radius)
    {
        this.root = root;
        this.center = center;
        this.radius = radius;
        simulate();
    }

    /// <summary>
    /// Takes the root's pos, _rotation and _curVelocity into the world placement.
    /// </summary>
    public void simulate()
    {
        rotation = root._rotation;
        var axisY = new Vector2d(-rotation.y, rotation.x);
        worldPos = root.pos + rotation * center.x + axisY * center.y;
        displacement = root._curVelocity;
    }

    public bool isActive()
    {
        return active && root.isActive();
    }

    /// <summary>
    /// True when both nodes belong to one root, which never collide.
    /// </summary>
    public bool checkOrigin(ColliderNode other)
    {
        return root == other.root;
    }
}
