using Lockstep;

/// <summary>
/// Two nodes that may touch. Each node occupies its shape swept from its position along its
/// displacement; the pair raises Enter (then Contact) on the first overlapping check, Contact
/// on each later one, and Exit on the first check apart, once a pair, on the first node's root.
/// </summary>
public class CollisionPair
{
    private ColliderNode _lhs;
    private ColliderNode _rhs;
    private bool _touching;
    // Box/circle: the parallelogram swept by the circle's center, in the box's frame.
    private static readonly Vector2d[] s_quad = new Vector2d[4];

    public void init(ColliderNode lhs, ColliderNode rhs)
    {
        _lhs = lhs;
        _rhs = rhs;
        _touching = false;
    }

    /// <summary>
    /// Tests the swept shapes, raises the events and returns whether they overlap.
    /// </summary>
    public bool checkCollision()
    {
        bool hit = overlap(_lhs, _rhs);
        if (hit && !_touching)
        {
            _lhs.root.raiseContactEnter(_lhs, _rhs);
        }
        if (hit)
        {
            _lhs.root.raiseContact(_lhs, _rhs);
        }
        else if (_touching)
        {
            _lhs.root.raiseContactExit(_lhs, _rhs);
        }
        _touching = hit;
        return hit;
    }

    private static bool overlap(ColliderNode a, ColliderNode b)
    {
        if (a.isBox && b.isBox) return boxBox(a, b);
        if (a.isBox) return boxCircle(a, b);
        if (b.isBox) return boxCircle(b, a);
        return circleCircle(a, b);
    }

    /// <summary>
    /// Separating axes of the two swept boxes: each box's axes and its sweep's normal.
    /// </summary>
    private static bool boxBox(ColliderNode a, ColliderNode b)
    {
        return !apart(a, b, a.rotation) && !apart(a, b, perp(a.rotation))
            && !apart(a, b, b.rotation) && !apart(a, b, perp(b.rotation))
            && !apart(a, b, perp(a.displacement.normalized))
            && !apart(a, b, perp(b.displacement.normalized));
    }

    private static bool apart(ColliderNode a, ColliderNode b, Vector2d axis)
    {
        long minA, maxA, minB, maxB;
        project(a, axis, out minA, out maxA);
        project(b, axis, out minB, out maxB);
        return maxA < minB || maxB < minA;
    }

    private static void project(ColliderNode box, Vector2d axis, out long min, out long max)
    {
        long c = box.worldPos.Dot(axis);
        long d = box.displacement.Dot(axis);
        long r = FixedMath.Mul(box.halfSize.x, abs(box.rotation.Dot(axis)))
            + FixedMath.Mul(box.halfSize.y, abs(perp(box.rotation).Dot(axis)));
        min = c - r + (d < 0 ? d : 0);
        max = c + r + (d > 0 ? d : 0);
    }

    /// <summary>
    /// In the box's frame, with the box kept at its start, the circle's center sweeps the
    /// parallelogram c + s * dCircle - t * dBox; they touch when it comes within the radius
    /// of the box: overlap by separating axes, else the closest vertex to edge distance.
    /// </summary>
    private static bool boxCircle(ColliderNode box, ColliderNode circle)
    {
        Vector2d u = box.rotation;
        Vector2d v = perp(u);
        Vector2d h = box.halfSize;
        Vector2d c = toLocal(circle.worldPos - box.worldPos, u, v);
        Vector2d dc = toLocal(circle.displacement, u, v);
        Vector2d db = toLocal(box.displacement, u, v);
        var q = s_quad;
        q[0] = c;
        q[1] = c + dc;
        q[2] = c + dc - db;
        q[3] = c - db;
        if (!apart(h, q, new Vector2d(FixedMath.One, 0L)) && !apart(h, q, new Vector2d(0L, FixedMath.One))
            && !apart(h, q, perp(dc.normalized)) && !apart(h, q, perp(db.normalized)))
        {
            return true;
        }
        long best = long.MaxValue;
        for (int i = 0; i < 4; i++)
        {
            var p = q[i];
            var onBox = new Vector2d(FixedMath.Clamp(p.x, -h.x, h.x), FixedMath.Clamp(p.y, -h.y, h.y));
            best = min(best, (p - onBox).sqrMagnitude);
            var corner = new Vector2d(i < 2 ? h.x : -h.x, (i & 1) == 0 ? h.y : -h.y);
            for (int j = 0; j < 4; j++)
            {
                best = min(best, sqrDistToSegment(corner, q[j], q[(j + 1) & 3]));
            }
        }
        return best <= FixedMath.Mul(circle.radius, circle.radius);
    }

    /// <summary>
    /// The box [-h, h] at the origin against the points q, on axis.
    /// </summary>
    private static bool apart(Vector2d h, Vector2d[] q, Vector2d axis)
    {
        long r = FixedMath.Mul(h.x, abs(axis.x)) + FixedMath.Mul(h.y, abs(axis.y));
        long lo = long.MaxValue;
        long hi = long.MinValue;
        foreach (var p in q)
        {
            long d = p.Dot(axis);
            lo = min(lo, d);
            hi = d > hi ? d : hi;
        }
        return lo > r || hi < -r;
    }

    /// <summary>
    /// Two capsules: the centers' segments come within the sum of the radii.
    /// </summary>
    private static bool circleCircle(ColliderNode a, ColliderNode b)
    {
        Vector2d a0 = a.worldPos;
        Vector2d a1 = a0 + a.displacement;
        Vector2d b0 = b.worldPos;
        Vector2d b1 = b0 + b.displacement;
        if (side(a0, a1, b0) * side(a0, a1, b1) < 0 && side(b0, b1, a0) * side(b0, b1, a1) < 0)
        {
            return true;
        }
        long best = min(min(sqrDistToSegment(a0, b0, b1), sqrDistToSegment(a1, b0, b1)),
            min(sqrDistToSegment(b0, a0, a1), sqrDistToSegment(b1, a0, a1)));
        long r = a.radius + b.radius;
        return best <= FixedMath.Mul(r, r);
    }

    /// <summary>
    /// Which side of the line o->p the point q is on: -1, 0 or 1 (exact raw products).
    /// </summary>
    private static int side(Vector2d o, Vector2d p, Vector2d q)
    {
        long cross = (p.x - o.x) * (q.y - o.y) - (p.y - o.y) * (q.x - o.x);
        return cross > 0 ? 1 : (cross < 0 ? -1 : 0);
    }

    private static long sqrDistToSegment(Vector2d p, Vector2d a, Vector2d b)
    {
        Vector2d ab = b - a;
        Vector2d ap = p - a;
        long len2 = ab.sqrMagnitude;
        long t = len2 > 0 ? FixedMath.Clamp(FixedMath.Div(ap.Dot(ab), len2), 0L, FixedMath.One) : 0L;
        return (ap - ab * t).sqrMagnitude;
    }

    private static Vector2d toLocal(Vector2d w, Vector2d u, Vector2d v)
    {
        return new Vector2d(w.Dot(u), w.Dot(v));
    }

    private static Vector2d perp(Vector2d v)
    {
        return new Vector2d(-v.y, v.x);
    }

    private static long abs(long x)
    {
        return x < 0 ? -x : x;
    }

    private static long min(long a, long b)
    {
        return a < b ? a : b;
    }
}
