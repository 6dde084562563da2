using System;
using UnityEngine;

namespace pure.utils.color
{
    /// <summary>
    /// A colour adjustment as four offsets from the plain colour (all zero changes nothing): hue
    /// in degrees, saturation, brightness and contrast, the last three as fractions (0.2 = +20%).
    /// GetMatrix and GetOffset give the transform c' = M * c + offset on RGBA.
    /// </summary>
    [Serializable]
    public struct ColorMatrix
    {
        public float hue;
        public float saturation;
        public float brightness;
        public float contrast;

        private const float LR = 0.3086f;
        private const float LG = 0.6094f;
        private const float LB = 0.0820f;

        public static explicit operator ColorMatrix(Vector4 v)
        {
            return new ColorMatrix { hue = v.x, saturation = v.y, brightness = v.z, contrast = v.w };
        }

        public static explicit operator Vector4(ColorMatrix c)
        {
            return new Vector4(c.hue, c.saturation, c.brightness, c.contrast);
        }

        public Matrix4x4 GetMatrix()
        {
            return contrast_matrix() * saturation_matrix() * hue_matrix();
        }

        /// <summary>
        /// Brightness adds to each channel; contrast scales around the middle grey.
        /// </summary>
        public Vector4 GetOffset()
        {
            var s = 1 + contrast;
            var o = brightness * s + 0.5f * (1 - s);
            return new Vector4(o, o, o, 0);
        }

        private Matrix4x4 contrast_matrix()
        {
            var s = 1 + contrast;
            var m = Matrix4x4.identity;
            m.m00 = s;
            m.m11 = s;
            m.m22 = s;
            return m;
        }

        private Matrix4x4 saturation_matrix()
        {
            var s = 1 + saturation;
            float ir = (1 - s) * LR, ig = (1 - s) * LG, ib = (1 - s) * LB;
            var m = Matrix4x4.identity;
            m.m00 = ir + s; m.m01 = ig;     m.m02 = ib;
            m.m10 = ir;     m.m11 = ig + s; m.m12 = ib;
            m.m20 = ir;     m.m21 = ig;     m.m22 = ib + s;
            return m;
        }

        /// <summary>
        /// Rotates the colour around the grey axis, keeping luminance.
        /// </summary>
        private Matrix4x4 hue_matrix()
        {
            var a = hue * Mathf.Deg2Rad;
            float c = Mathf.Cos(a), s = Mathf.Sin(a);
            var m = Matrix4x4.identity;
            m.m00 = LR + c * (1 - LR) + s * -LR;
            m.m01 = LG + c * -LG + s * -LG;
            m.m02 = LB + c * -LB + s * (1 - LB);
            m.m10 = LR + c * -LR + s * 0.143f;
            m.m11 = LG + c * (1 - LG) + s * 0.140f;
            m.m12 = LB + c * -LB + s * -0.283f;
            m.m20 = LR + c * -LR + s * -(1 - LR);
            m.m21 = LG + c * -LG + s * LG;
            m.m22 = LB + c * (1 - LB) + s * LB;
            return m;
        }
    }
}
