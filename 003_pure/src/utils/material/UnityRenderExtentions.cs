/*
 * Extension helpers that override color and float shader properties per renderer through a
 * MaterialPropertyBlock, leaving the shared materials unmodified. A bulk setter for shadow casting
 * mode sits alongside them. List overloads skip null or destroyed renderers, while the
 * single-renderer overloads call straight through.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.material
{
    public static class UnityRenderExtentions
    {
        /// <summary>
        /// One block is reused by every call, so each setter first refills it from the target
        /// renderer; without that read, values left over from a previous renderer would be applied
        /// too.
        /// </summary>
        private static readonly MaterialPropertyBlock prop = new MaterialPropertyBlock();

        public static void SetColor(this IList<Renderer> renderers, int property, Color color)
        {
            for (int i = 0; i < renderers.Count; i++)
            {
                if (renderers[i])
                {
                    // This read-modify-write keeps the renderer's other overridden properties and
                    // changes only the given one.
                    renderers[i].GetPropertyBlock(prop);
                    prop.SetColor(property, color);
                    renderers[i].SetPropertyBlock(prop);
                }
            }
        }

        public static void SetFloat(this IList<Renderer> renderers, int property, float val)
        {
            for (int i = 0; i < renderers.Count; i++)
            {
                if (renderers[i])
                {
                    renderers[i].GetPropertyBlock(prop);
                    prop.SetFloat(property, val);
                    renderers[i].SetPropertyBlock(prop);
                }
            }
        }

        /// <summary>
        /// Shadow mode is a renderer setting, so it is assigned directly instead of through the
        /// block.
        /// </summary>
        public static void SetShadowCast(this IList<Renderer> renderers, UnityEngine.Rendering.ShadowCastingMode val)
        {
            for (int i = 0; i < renderers.Count; i++)
            {
                if (renderers[i])
                {
                    renderers[i].shadowCastingMode = val;
                }
            }
        }

        public static void SetColor(this Renderer renderer, int property, Color color)
        {
            renderer.GetPropertyBlock(prop);
            prop.SetColor(property, color);
            renderer.SetPropertyBlock(prop);
        }


        public static void SetFloat(this Renderer renderer, int property, float color)
        {
            renderer.GetPropertyBlock(prop);
            prop.SetFloat(property, color);
            renderer.SetPropertyBlock(prop);
        }
    }
}
