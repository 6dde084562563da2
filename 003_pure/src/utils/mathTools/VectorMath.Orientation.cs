using UnityEngine;

namespace pure.utils.mathTools
{
    /// <summary>
    /// Orientations on the ground plane: a degree about the Y axis, 0 facing +Z and 90 facing +X,
    /// the same turn Rotate applies.
    /// </summary>
    public static partial class VectorMath
    {
        /// <summary>
        /// A plane vector (x, z) back in 3D at height 0.
        /// </summary>
        public static Vector3 ToVec3(this Vector2 v) => new Vector3(v.x, 0, v.y);

        /// <summary>
        /// The orientation that turns Vector3.forward toward dir on the ground plane, in (-180, 180].
        /// </summary>
        public static float CalcOrientation(this Vector3 dir) => Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;

        /// <summary>
        /// The orientation of a plane vector (x, z), as CalcOrientation.
        /// </summary>
        public static float CalcOrientV2(this Vector2 dir) => Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;

        /// <summary>
        /// Turns a plane vector (x, z) by degree the way Rotate turns a 3D one.
        /// </summary>
        public static Vector2 Rotate(Vector2 v, float degree)
        {
            var r = degree * Mathf.Deg2Rad;
            var c = Mathf.Cos(r);
            var s = Mathf.Sin(r);
            return new Vector2(v.x * c + v.y * s, v.y * c - v.x * s);
        }

        /// <summary>
        /// Takes p from the frame whose Z axis points along dir on the ground plane into the world.
        /// </summary>
        public static Vector3 RotateTo(Vector3 p, Vector3 dir) => Rotate(p, CalcOrientation(dir));

        /// <summary>
        /// Snaps angle to the nearest of the directions step degrees apart that start at offset.
        /// </summary>
        public static float LimitAngle(float angle, float step, float offset)
        {
            return Mathf.Round((angle - offset) / step) * step + offset;
        }

        /// <summary>
        /// Whether p lies on the ground plane within radius of center and within halfAngle degrees
        /// of the orientation orient as seen from center. The center itself is inside.
        /// </summary>
        public static bool InSector(Vector3 p, ref Vector3 center, float orient, float halfAngle,
            float radius = float.MaxValue)
        {
            var d = new Vector2(p.x - center.x, p.z - center.z);
            var sqr = d.sqrMagnitude;
            if (sqr > radius * radius) return false;
            if (sqr < 1e-12f) return true;
            return Mathf.Abs(Mathf.Repeat(CalcOrientV2(d) - orient + 180, 360) - 180) <= halfAngle;
        }

        /// <summary>
        /// v shortened to length max when it is longer.
        /// </summary>
        public static Vector3 Truncate(this Vector3 v, float max)
        {
            return v.sqrMagnitude > max * max ? v.normalized * max : v;
        }
    }
}
