using UnityEngine;

namespace pure.utils.mathTools
{
    public static class MatrixUtils
    {
        /// <summary>
        /// Maps the gradient's unit box (u along the gradient, v across, both 0..1) onto the rect,
        /// the gradient turned by rotate degrees clockwise from left-to-right, so that the box just
        /// covers the rect.
        /// </summary>
        public static Matrix4x4 BuildGradientBox(Rect rect, float rotate)
        {
            var a = rotate * Mathf.Deg2Rad;
            float c = Mathf.Abs(Mathf.Cos(a)), s = Mathf.Abs(Mathf.Sin(a));
            var along = rect.width * c + rect.height * s;
            var across = rect.width * s + rect.height * c;
            return Matrix4x4.Translate(rect.center)
                   * Matrix4x4.Rotate(Quaternion.Euler(0, 0, -rotate))
                   * Matrix4x4.Scale(new Vector3(along, across, 1))
                   * Matrix4x4.Translate(new Vector3(-0.5f, -0.5f, 0));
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
