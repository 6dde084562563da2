using System;
using UnityEngine;

namespace pure.utils.color
{
    /// <summary>
    /// A colour adjustment as the shaders take it (_ColorMatrix and _ColorOffset: rgb' = M * rgb + offset).
    /// hue is a rotation in degrees around the grey axis; saturation, brightness and contrast are
    /// amounts where 0 leaves the colour as it is (-1 gives grey, black or flat grey, 1 doubles).
    /// The all-zero value is therefore the identity. As a Vector4 it is (hue, saturation,
    /// brightness, contrast).
    /// </summary>
    [Serializable]
    public struct ColorMatrix
    {
        public float hue;
        public float saturation;
        public float brightness;
        public float contrast;

        // Luminance weights of the grey axis.
        private const float LR = 0.213f;
        private const float LG = 0.715f;
        private const float LB = 0.072f;

        public static explicit operator Vector4(ColorMatrix m)
        {
            return new Vector4(m.hue, m.saturation, m.brightness, m.contrast);
        }

        public static explicit operator ColorMatrix(Vector4 v)
        {
            return new ColorMatrix { hue = v.x, saturation = v.y, brightness = v.z, contrast = v.w };
        }

        /// <summary>
        /// The linear part: hue first, then saturation, then contrast. Alpha is kept.
        /// </summary>
        public Matrix4x4 GetMatrix()
        {
            var h = hue_matrix(hue);
            var s = saturation_matrix(1 + saturation);
            var c = 1 + contrast;
            var m = Matrix4x4.identity;
            for (var r = 0; r < 3; r++)
            {
                for (var k = 0; k < 3; k++)
                {
                    float v = 0;
                    for (var i = 0; i < 3; i++)
                    {
                        v += s[r, i] * h[i, k];
                    }
                    m[r, k] = c * v;
                }
            }
            return m;
        }

        /// <summary>
        /// Brightness is added before contrast, which scales around mid grey 0.5.
        /// </summary>
        public Vector4 GetOffset()
        {
            var c = 1 + contrast;
            var o = c * brightness + 0.5f * (1 - c);
            return new Vector4(o, o, o, 0);
        }

        private static float[,] saturation_matrix(float s)
        {
            var i = 1 - s;
            return new[,]
            {
                { i * LR + s, i * LG, i * LB },
                { i * LR, i * LG + s, i * LB },
                { i * LR, i * LG, i * LB + s },
            };
        }

        private static float[,] hue_matrix(float degrees)
        {
            var a = degrees * Mathf.Deg2Rad;
            var cos = Mathf.Cos(a);
            var sin = Mathf.Sin(a);
            return new[,]
            {
                {
                    LR + cos * (1 - LR) + sin * -LR,
                    LG + cos * -LG + sin * -LG,
                    LB + cos * -LB + sin * (1 - LB)
                },
                {
                    LR + cos * -LR + sin * 0.143f,
                    LG + cos * (1 - LG) + sin * 0.140f,
                    LB + cos * -LB + sin * -0.283f
                },
                {
                    LR + cos * -LR + sin * -(1 - LR),
                    LG + cos * -LG + sin * LG,
                    LB + cos * (1 - LB) + sin * LB
                },
            };
        }
    }
}
