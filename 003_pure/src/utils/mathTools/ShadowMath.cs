/*
 * Fits an orthographic light camera around a world-space Bounds and copies camera settings from
 * one camera to another. SetLightCamera moves the camera to the box centre and writes the eight
 * box corners, in the camera's local space, into the shared static array vs. It then calls
 * adjust_light, which reads vs to set the projection. vs is one static buffer, so each fill must
 * be followed by its own adjust_light before another SetLightCamera call overwrites it.
 */
using UnityEngine;

namespace pure.utils.mathTools {
    /// @brief 阴影计算工具类
    public static class ShadowMath {
        /// <summary>
        /// Scratch buffer for the eight box corners in light-camera local space, reused on every
        /// call to avoid allocating.
        /// </summary>
        private static readonly Vector3[] vs = new Vector3[8];

        /// @brief 依据目标物件的 Bounds 计算正交相机参数
        public static void SetLightCamera(Bounds b, Camera lightCamera) {
            lightCamera.transform.position = b.center;
            // The matrix is read after the move, so corners are measured from the box centre along
            // the camera's own axes.
            var m = lightCamera.transform.worldToLocalMatrix;

            vs[0] = m.MultiplyPoint(new Vector3(b.min.x, b.max.y, b.min.z));
            vs[1] = m.MultiplyPoint(new Vector3(b.max.x, b.max.y, b.min.z));
            vs[2] = m.MultiplyPoint(new Vector3(b.max.x, b.min.y, b.min.z));
            vs[3] = m.MultiplyPoint(new Vector3(b.min.x, b.min.y, b.min.z));

            vs[4] = m.MultiplyPoint(new Vector3(b.min.x, b.max.y, b.max.z));
            vs[5] = m.MultiplyPoint(new Vector3(b.max.x, b.max.y, b.max.z));
            vs[6] = m.MultiplyPoint(new Vector3(b.max.x, b.min.y, b.max.z));
            vs[7] = m.MultiplyPoint(new Vector3(b.min.x, b.min.y, b.max.z));

            adjust_light(lightCamera);
        }

        /// <summary>
        /// Half-width and half-height are the largest absolute local x and y over all corners;
        /// depth uses the signed z range.
        /// </summary>
        private static void adjust_light(Camera light) {
            float max_x = float.MinValue;
            float max_y = float.MinValue;
            float max_z = float.MinValue;
            float min_z = float.MaxValue;

            for (int i = 0; i < 8; i++) {
                var v = vs[i];
                max_abs(v.x, ref max_x);
                max_abs(v.y, ref max_y);

                if (v.z > max_z) {
                    max_z = v.z;
                }
                if (v.z < min_z) {
                    min_z = v.z;
                }
            }

            // Corners behind the camera would be clipped by a near plane of 0, so the camera backs
            // off by |min_z|. The depth range shifts to match: min_z -3 and max_z 3 move the
            // camera back 3 units and give a far plane of 6.
            if (min_z < 0.0f) {
                light.transform.position +=
                    -light.transform.forward.normalized * Mathf.Abs(min_z);
                max_z -= min_z;
            }


            light.orthographic = true;
            // orthographicSize is a half-height, so max_x 4 and max_y 2 give size 2 and aspect 2.
            light.aspect = max_x / max_y;
            light.orthographicSize = max_y;
            light.nearClipPlane = 0;
            light.farClipPlane = Mathf.Abs(max_z);
        }

        /// <summary>
        /// Raises b to |a| when |a| is larger, leaving b unchanged otherwise.
        /// </summary>
        private static void max_abs(float a, ref float b) {
            a = (a >= 0.0f) ? (a) : (0.0f - a);

            if (a > b)
                b = a;
        }
        
        /// <summary>
        /// Extension method; copies clear flags, both projections' settings and world pose, but not
        /// the culling mask, viewport or depth.
        /// </summary>
        public static void CopySetting(this Camera src,Camera dst) {
            dst.clearFlags = src.clearFlags;
            dst.farClipPlane = src.farClipPlane;
            dst.nearClipPlane = src.nearClipPlane;
            dst.orthographic = src.orthographic;
            dst.fieldOfView = src.fieldOfView;
            dst.aspect = src.aspect;
            dst.orthographicSize = src.orthographicSize;

            dst.transform.position = src.transform.position;
            dst.transform.rotation = src.transform.rotation;
        }
    }
}
