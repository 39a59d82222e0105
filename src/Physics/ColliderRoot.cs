using Lockstep;

/// <summary>
/// Tells a root of a contact: suffer is the root's own node, other the node it touches.
/// </summary>
public delegate void ContactHandler(ColliderNode suffer, ColliderNode other);

/// <summary>
/// Owner of collider nodes: its placement this frame and its contact events.
/// </summary>
public abstract class ColliderRoot
{
    /// <summary>World position on the ground plane, fixed point.</summary>
    public Vector2d pos;
    /// <summary>World direction of the local x axis, a unit vector.</summary>
    public Vector2d _rotation = new Vector2d(FixedMath.One, 0L);
    /// <summary>Displacement this frame.</summary>
    public Vector2d _curVelocity;

    public event ContactHandler onContact;
    public event ContactHandler onContactEnter;
    public event ContactHandler onContactExit;

    public abstract uint getIdentity();

    public abstract bool isActive();

    public void raiseContact(ColliderNode suffer, ColliderNode other)
    {
        if (onContact != null) onContact(suffer, other);
    }

    public void raiseContactEnter(ColliderNode suffer, ColliderNode other)
    {
        if (onContactEnter != null) onContactEnter(suffer, other);
    }

    public void raiseContactExit(ColliderNode suffer, ColliderNode other)
    {
        if (onContactExit != null) onContactExit(suffer, other);
    }
}
