// Replacement for the Lockstep framework's Vector2d: a 2D vector of 16.16 fixed-point longs on the
// ground plane (a Vector3 gives x and z).
using UnityEngine;

namespace Lockstep
{
    [System.Serializable]
    public struct Vector2d
    {
        public long x;
        public long y;

        public static readonly Vector2d zero = new Vector2d(0L, 0L);
        public static readonly Vector2d one = new Vector2d(FixedMath.One, FixedMath.One);

        public Vector2d(long xRaw, long yRaw)
        {
            x = xRaw;
            y = yRaw;
        }

        public Vector2d(float xf, float yf)
        {
            x = FixedMath.Create(xf);
            y = FixedMath.Create(yf);
        }

        public Vector2d(Vector3 vec) : this(vec.x, vec.z)
        {
        }

        public Vector2d(Vector2 vec) : this(vec.x, vec.y)
        {
        }

        public long sqrMagnitude
        {
            get { return FixedMath.Mul(x, x) + FixedMath.Mul(y, y); }
        }

        public long magnitude
        {
            get { return FixedMath.Sqrt(sqrMagnitude); }
        }

        public Vector2d normalized
        {
            get
            {
                long mag = magnitude;
                return mag == 0 ? zero : new Vector2d(FixedMath.Div(x, mag), FixedMath.Div(y, mag));
            }
        }

        /// <summary>
        /// Makes this the unit vector of a rotation whose right direction is given (x is the cosine).
        /// </summary>
        public void SetRight(Vector2d right)
        {
            this = right.normalized;
        }

        public long Dot(Vector2d other)
        {
            return FixedMath.Mul(x, other.x) + FixedMath.Mul(y, other.y);
        }

        public Vector2 ToVector2()
        {
            return new Vector2(FixedMath.ToFloat(x), FixedMath.ToFloat(y));
        }

        public Vector3 ToVector3(float height = 0f)
        {
            return new Vector3(FixedMath.ToFloat(x), height, FixedMath.ToFloat(y));
        }

        public static Vector2d operator +(Vector2d a, Vector2d b)
        {
            return new Vector2d(a.x + b.x, a.y + b.y);
        }

        public static Vector2d operator -(Vector2d a, Vector2d b)
        {
            return new Vector2d(a.x - b.x, a.y - b.y);
        }

        public static Vector2d operator -(Vector2d a)
        {
            return new Vector2d(-a.x, -a.y);
        }

        /// <summary>
        /// A fixed-point factor: v * 32768 halves v.
        /// </summary>
        public static Vector2d operator *(Vector2d v, long f)
        {
            return new Vector2d(FixedMath.Mul(v.x, f), FixedMath.Mul(v.y, f));
        }

        /// <summary>
        /// A plain integer factor, such as a count of milliseconds.
        /// </summary>
        public static Vector2d operator *(Vector2d v, int n)
        {
            return new Vector2d(v.x * n, v.y * n);
        }

        public static bool operator ==(Vector2d a, Vector2d b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Vector2d a, Vector2d b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2d && (Vector2d)obj == this;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 7);
        }

        public override string ToString()
        {
            return "(" + FixedMath.ToFloat(x) + ", " + FixedMath.ToFloat(y) + ")";
        }
    }
}
