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
        /// The orientation of a plane vector (x, z), as CalcOrientation gives for (x, 0, z).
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
        /// v turned on the ground plane to the nearest of n headings evenly spaced from 0 (facing
        /// +Z); its ground length and its height are kept.
        /// </summary>
        public static Vector3 IntDegree(this Vector3 v, int n)
        {
            var ground = new Vector2(v.x, v.z);
            var len = ground.magnitude;
            if (n <= 0 || len < 1e-6f) return v;
            var d = Rotate(Vector2.up, LimitAngle(CalcOrientV2(ground), 360f / n, 0)) * len;
            return new Vector3(d.x, v.y, d.y);
        }

        public static bool IsNaN(this Vector3 v) => float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z);

        /// <summary>
        /// IsNaN for a matrix read from a property, which cannot be passed by reference.
        /// </summary>
        public static bool IsNaN(this Matrix4x4 m) => IsNaN(ref m);
    }
}
