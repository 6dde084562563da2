/*
 * Blends colour a toward b by a point's height within rect, optionally after mapping the point
 * through a matrix first.
 */
using UnityEngine;

namespace pure.ui {
    public class ColorArea {
        public Vector2[] contours = new Vector2[4];
        public Color     a;
        public Color     b;
        public Rect      rect;

        public Color Caculate(Vector2 pos, Matrix4x4 matrix) {
            return Caculate(matrix.MultiplyPoint(pos));
        }

        public Color Caculate(Vector2 pos) {
            // The height is normalised and clamped. For example, with rect.y 0 and height 100,
            // pos.y 25 gives 0.25, and points outside the rect give pure a or pure b.
            var lerp = Mathf.Clamp01((pos.y - rect.y) / rect.height);
            return Color.Lerp(a, b, lerp);
        }
    }
}
