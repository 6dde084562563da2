using UnityEngine;
using UnityEngine.UI;

namespace pure.ui
{
    /// <summary>
    /// Mesh building for UI graphics: the drawing rect of a sprite in a graphic, uv lookup, and a pen
    /// that lays outline vertices (move, line, quadratic curve) into a vertex helper.
    /// </summary>
    public static class GraphicTools
    {
        private static Vector3 s_pen;
        private static Vector2 s_penUV;

        /// <summary>
        /// The graphic's rect as (xMin, yMin, xMax, yMax), shrunk to the sprite's aspect around the
        /// pivot when preserveAspect is set.
        /// </summary>
        public static Vector4 GetDrawingDimensions(Graphic graphic, Sprite sprite, bool preserveAspect)
        {
            var r = graphic.GetPixelAdjustedRect();
            var size = sprite == null ? Vector2.zero : sprite.rect.size;
            if (preserveAspect && size.y > 0 && r.height > 0)
            {
                float ratio = size.x / size.y, rectRatio = r.width / r.height;
                var pivot = graphic.rectTransform.pivot;
                if (ratio > rectRatio)
                {
                    var h = r.width / ratio;
                    r.y += (r.height - h) * pivot.y;
                    r.height = h;
                }
                else
                {
                    var w = r.height * ratio;
                    r.x += (r.width - w) * pivot.x;
                    r.width = w;
                }
            }

            return new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
        }

        /// <summary>
        /// The uv of a point of the drawing rect posR, mapped onto the sprite's uv rect uvR.
        /// </summary>
        public static Vector2 TransferUV(Vector3 pos, Rect posR, Rect uvR)
        {
            var tx = posR.width == 0 ? 0 : (pos.x - posR.x) / posR.width;
            var ty = posR.height == 0 ? 0 : (pos.y - posR.y) / posR.height;
            return new Vector2(uvR.x + tx * uvR.width, uvR.y + ty * uvR.height);
        }

        public static void MoveTo(VertexHelper vh, Vector3 pos, Vector2 uv, Color32 color)
        {
            vh.AddVert(pos, color, uv);
            s_pen = pos;
            s_penUV = uv;
        }

        public static void LineTo(VertexHelper vh, Vector3 pos, Vector2 uv, Color32 color)
        {
            MoveTo(vh, pos, uv, color);
        }

        /// <summary>
        /// A quadratic curve from the pen through control to pos, laid as `segments` vertices.
        /// </summary>
        public static void CurveTo(VertexHelper vh, Vector3 control, Vector3 pos, Vector2 uvControl, Vector2 uv,
            Color32 color, int segments)
        {
            var p0 = s_pen;
            var uv0 = s_penUV;
            for (var i = 1; i <= segments; i++)
            {
                var t = (float)i / segments;
                var a = (1 - t) * (1 - t);
                var b = 2 * (1 - t) * t;
                var c = t * t;
                MoveTo(vh, p0 * a + control * b + pos * c, uv0 * a + uvControl * b + uv * c, color);
            }
        }
    }
}
