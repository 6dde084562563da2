/*
 * Snapshots a RectTransform's anchors, anchored position, pivot, size, offsets, local scale and
 * Euler rotation so they can be written back later.
 */
using UnityEngine;

namespace pure.ui
{
    public class RectData
    {
        public Vector2 anchorMax;
        public Vector2 anchorMin;
        public Vector2 anchorPosition;
        public Vector2 pivot;
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector3 scale;
        public Vector3 rotate;
        
        public static RectData Cache(RectTransform r)
        {
            // A destroyed or null transform yields null, which Restore ignores.
            if (!r)
            {
                return null;
            }

            return new RectData
            {
                anchorMax = r.anchorMax,
                anchorMin = r.anchorMin,
                anchorPosition = r.anchoredPosition,
                pivot = r.pivot,
                sizeDelta = r.sizeDelta,
                offsetMax = r.offsetMax,
                offsetMin = r.offsetMin,
                scale = r.localScale,
                rotate = r.localEulerAngles
            };
        }

        /// <summary>
        /// Does nothing when either argument is null. Offsets are written after the anchors, pivot,
        /// position and size they depend on, so the captured edges are what remain.
        /// </summary>
        public static void Restore(RectTransform r, RectData d)
        {
            if (r && d != null)
            {
                r.anchorMax = d.anchorMax;
                r.anchorMin = d.anchorMin;
                r.anchoredPosition = d.anchorPosition;
                r.pivot = d.pivot;
                r.sizeDelta = d.sizeDelta;
                r.offsetMax = d.offsetMax;
                r.offsetMin = d.offsetMin;
                r.localScale = d.scale;
                r.localEulerAngles = d.rotate;
            }
        }
    }
}
