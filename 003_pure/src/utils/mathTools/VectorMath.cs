using UnityEngine;

namespace pure.utils.mathTools
{
    /// <summary>
    /// Plane vector helpers. The nav code works on the ground plane, so a 3D point maps to (x, z).
    /// </summary>
    public static partial class VectorMath
    {
        /// <summary>
        /// Scratch corners of one quad, shared by the mesh builders of the main thread.
        /// </summary>
        public static readonly Vector3[] verts = new Vector3[4];

        public static readonly Vector2[] uvs = new Vector2[4];

        public static Vector2 ToVec2(this Vector3 v) => new Vector2(v.x, v.z);

        /// <summary>
        /// The z of the 3D cross product: positive when b turns counter-clockwise from a.
        /// </summary>
        public static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        /// <summary>
        /// The side of b against a: 1, -1, or 0 when they are parallel.
        /// </summary>
        public static int Sign(Vector2 a, Vector2 b)
        {
            var c = Cross(a, b);
            return c > 0 ? 1 : c < 0 ? -1 : 0;
        }

        /// <summary>
        /// a turned a quarter counter-clockwise.
        /// </summary>
        public static Vector2 GetPerp(Vector2 a) => new Vector2(-a.y, a.x);

        /// <summary>
        /// The unsigned angle between a and b in degrees.
        /// </summary>
        public static float DegreeTo(Vector2 a, Vector2 b) => Vector2.Angle(a, b);

        /// <summary>
        /// v projected on the line of onto.
        /// </summary>
        public static Vector2 Projection(this Vector2 v, Vector2 onto)
        {
            var sqr = Dot(onto, onto);
            return sqr < float.Epsilon ? Vector2.zero : onto * (Dot(v, onto) / sqr);
        }

        public static Vector2 NearestToSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            var sqr = Dot(ab, ab);
            if (sqr < float.Epsilon) return a;
            var t = Mathf.Clamp01(Dot(p - a, ab) / sqr);
            return a + ab * t;
        }

        public static Vector3 NearestToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            var sqr = Vector3.Dot(ab, ab);
            if (sqr < float.Epsilon) return a;
            var t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / sqr);
            return a + ab * t;
        }

        public static float SqrDistanceToSegment(Vector2 p, Vector2 a, Vector2 b) => (NearestToSegment(p, a, b) - p).sqrMagnitude;

        public static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b) => Mathf.Sqrt(SqrDistanceToSegment(p, a, b));

        public static float DistanceToSegment(Vector3 p, Vector3 a, Vector3 b) => (NearestToSegment(p, a, b) - p).magnitude;

        /// <summary>
        /// v turned about the up axis by degree (the orientation of things on the ground).
        /// </summary>
        public static Vector3 Rotate(Vector3 v, float degree) => Quaternion.Euler(0, degree, 0) * v;

        /// <summary>
        /// The shear of a UI quad: x moves by tan(skew.x) per unit of y, y by tan(skew.y) per unit of x.
        /// </summary>
        public static Matrix4x4 Skew(this Vector2 skew)
        {
            var m = Matrix4x4.identity;
            m.m01 = Mathf.Tan(skew.x * Mathf.Deg2Rad);
            m.m10 = Mathf.Tan(skew.y * Mathf.Deg2Rad);
            return m;
        }

        public static string ToStringF(this Vector3 v) => $"({v.x:F2},{v.y:F2},{v.z:F2})";

        /// <summary>
        /// The orientation (degrees about the up axis) that Rotate turns forward into dir.
        /// </summary>
        public static float CalcOrientation(Vector3 dir) => Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        /// <summary>
        /// v shortened to at most max long.
        /// </summary>
        public static Vector3 Truncate(Vector3 v, float max) => v.sqrMagnitude > max * max ? v.normalized * max : v;

        public static bool IsNaN(ref Matrix4x4 m)
        {
            for (var i = 0; i < 16; i++)
                if (float.IsNaN(m[i])) return true;
            return false;
        }

        /// <summary>
        /// Whether p lies on the ground within radius of center and within halfAngle degrees of
        /// the orientation orient.
        /// </summary>
        public static bool InSector(Vector3 p, in Vector3 center, float orient, float halfAngle, float radius = float.MaxValue)
        {
            var d = ToVec2(p - center);
            if (d.sqrMagnitude > radius * radius) return false;
            if (d.sqrMagnitude < float.Epsilon) return true;
            var delta = Mathf.Repeat(Mathf.Atan2(d.x, d.y) * Mathf.Rad2Deg - orient + 180f, 360f) - 180f;
            return Mathf.Abs(delta) <= halfAngle;
        }
    }
}
