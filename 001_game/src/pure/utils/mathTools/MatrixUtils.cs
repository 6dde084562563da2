using UnityEngine;

namespace pure.utils.mathTools
{
    public static class MatrixUtils
    {
        /// <summary>
        /// Turns the rect by rotate degrees clockwise about its centre and stretches it along its own
        /// axes just enough to cover the rect, all in the rect's own coordinates, so that rotate 0
        /// gives the identity; a rect of zero width or height counts as 1e-6 wide or high.
        /// </summary>
        public static Matrix4x4 BuildGradientBox(Rect rect, float rotate)
        {
            var a = rotate * Mathf.Deg2Rad;
            float c = Mathf.Abs(Mathf.Cos(a)), s = Mathf.Abs(Mathf.Sin(a));
            float w = Mathf.Max(rect.width, 1e-6f), h = Mathf.Max(rect.height, 1e-6f);
            return Matrix4x4.Translate(rect.center)
                   * Matrix4x4.Rotate(Quaternion.Euler(0, 0, -rotate))
                   * Matrix4x4.Scale(new Vector3((w * c + h * s) / w, (w * s + h * c) / h, 1))
                   * Matrix4x4.Translate(-rect.center);
        }

        /// <summary>
        /// Projects points along the light direction onto the plane through point with the given
        /// normal: x' = x - light * (n.x + d) / (n.light).
        /// </summary>
        public static Matrix4x4 CalcShadowMatrix(Vector3 normal, Vector3 point, Vector3 light)
        {
            var n = normal.normalized;
            var d = -Vector3.Dot(n, point);
            var nl = Vector3.Dot(n, light);
            if (Mathf.Abs(nl) < 1e-6f)
            {
                nl = 1e-6f;
            }
            var m = Matrix4x4.identity;
            for (var r = 0; r < 3; r++)
            {
                for (var k = 0; k < 3; k++)
                {
                    m[r, k] = (r == k ? 1 : 0) - light[r] * n[k] / nl;
                }
                m[r, 3] = -light[r] * d / nl;
            }
            return m;
        }
    }
}
