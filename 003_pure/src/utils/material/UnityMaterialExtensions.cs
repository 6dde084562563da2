/*
 * Extension helpers that push a tint color, shader keyword state or render queue onto Unity
 * materials, skipping null entries. The integer keyword overload maps its number to a keyword name
 * through ShaderProperty.IntToKey, then hands off to the string overload.
 */
using UnityEngine;
using System.Collections.Generic;

namespace pure.utils.material
{
    public static class UnityMaterialExtensions
    {
        public static void SetColor(this Material mat, Color color)
        {
            if (mat != null)
            {
                // TintColor takes priority: Color is written only when the shader lacks TintColor,
                // and a shader with neither property is left unchanged.
                if (mat.HasProperty(ShaderProperty.TintColor))
                {
                    mat.SetColor(ShaderProperty.TintColor, color);
                }

                else if (mat.HasProperty(ShaderProperty.Color))
                {
                    mat.SetColor(ShaderProperty.Color, color);
                }
            }
        }

        public static void EnableKey(this IList<Material> list, int key, bool value)
        {
            string outKey;
            // When the lookup returns false, no material is touched.
            if (ShaderProperty.IntToKey(key, out outKey))
            {
                list.EnableKey(outKey, value);
            }
        }

        public static void EnableKey(this IList<Material> list, string key, bool value)
        {
            // A null or empty list is a no-op rather than an error.
            if (list == null || list.Count == 0)
            {
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                var m = list[i];
                // Unity's bool conversion also skips destroyed materials, not just null
                // references.
                if (m)
                {
                    if (value)
                    {
                        m.EnableKeyword(key);
                    }

                    else
                    {
                        m.DisableKeyword(key);
                    }
                }
            }
        }

        public static void SetRenderQueue(this IList<Material> list, int value)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                var m = list[i];
                if (m)
                {
                    m.renderQueue = value;
                }
            }
        }
    }
}
