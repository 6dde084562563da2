/*
 * Builds circular or regular-polygon meshes from a sprite: either a filled fan from the centre or
 * a ring of quads between an outer and an inner radius. Each shape covers a fraction of the turn
 * from a start angle, in either direction. The radius is half the shorter side of the
 * aspect-preserved drawing rect, points are skewed by a matrix, and UVs come from the skewed
 * positions via GraphicTools.TransferUV. HitTest checks distance from the same centre.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using pure.utils.mathTools;

namespace pure.ui
{
    internal static class ImageFiller_Round
    {
        /// <summary>
        /// Quad buffer reused by every ring Fill call. Slots 0 and 1 carry the previous step's
        /// inner and outer points into the next quad.
        /// </summary>
        static UIVertex[] verts = new UIVertex[4];

        internal static void Fill(Graphic graphic, Sprite sprite, VertexHelper toFill, float startAngle, int numEdge, float fillAmount, Vector2 skew, bool clockwise)
        {
            toFill.Clear();
            if (sprite == null)
            {
                return;
            }

            var drawingDimensions = GraphicTools.GetDrawingDimensions(graphic, sprite, true);
            var posR = new Rect(drawingDimensions.x, drawingDimensions.y, drawingDimensions.z - drawingDimensions.x, drawingDimensions.w - drawingDimensions.y);
            var color = (Color32)graphic.color;

            var width = drawingDimensions.z - drawingDimensions.x;
            var height = drawingDimensions.w - drawingDimensions.y;
            var min = width > height ? height * 0.5f : width * 0.5f;
            var pos = new Vector2(drawingDimensions.x + width * 0.5f, drawingDimensions.y + height * 0.5f);

            // Angle step in radians. numEdge sets how many straight edges approximate the circle.
            float interval = Mathf.PI * 2 / numEdge;

            var uv = DataUtility.GetOuterUV(sprite);
            var uvR = new Rect(uv.x, uv.y, uv.z - uv.x, uv.w - uv.y);

            Matrix4x4 matrix = skew.Skew();

            // The fan centre is vertex 0, and the perimeter point from loop step i becomes vertex
            // i + 1.
            Vector2 skewedPos = matrix.MultiplyPoint(pos);
            UIVertex vertex = new UIVertex()
            {
                position = skewedPos, uv0 = GraphicTools.TransferUV(skewedPos, posR, uvR), color = color,
            };
            toFill.AddVert(vertex);

            float angle = fillAmount * Mathf.PI * 2;
            // The loop runs to numEdge inclusive so that a full fill returns to the start angle.
            // The break comes after the vertex and triangle are added, so a partial fill rounds up
            // to whole edges. For example, numEdge 8 and fillAmount 0.3 give angle 0.6π with steps
            // of π/4, and the loop stops at i = 3 with three edges drawn.
            for (int i = 0; i <= numEdge; i++)
            {
                float v1 = interval * i;
                float v2 = clockwise ? startAngle - v1 : startAngle + v1;
                float cos = Mathf.Cos(v2);
                float sin = Mathf.Sin(v2);
                var p = matrix.MultiplyPoint(new Vector3((pos.x + cos * min), (pos.y + sin * min), 0));
                var _uv = GraphicTools.TransferUV(p, posR, uvR);
                toFill.AddVert(p, color, _uv);

                // On a full fill the last step lands on the first angle, so its triangle is
                // skipped. The closing triangle (0, numEdge, 1) then joins the last distinct point
                // back to vertex 1.
                if (i >= 1 && (i < numEdge || fillAmount < 1))
                {
                    toFill.AddTriangle(0, i, i + 1);
                }

                if (v1 > angle)
                {
                    break;
                }
            }

            if (fillAmount >= 1)
            {
                toFill.AddTriangle(0, numEdge, 1);
            }
        }


        internal static void Fill(Graphic graphic, Sprite sprite, VertexHelper toFill, float startAngle, int numEdge, float thickness, float fillAmount, Vector2 skew, bool clockwise)
        {
            toFill.Clear();

            if (sprite == null)
            {
                return;
            }

            var drawingDimensions = GraphicTools.GetDrawingDimensions(graphic, sprite, true);
            var posR = new Rect(drawingDimensions.x, drawingDimensions.y, drawingDimensions.z - drawingDimensions.x, drawingDimensions.w - drawingDimensions.y);
            var color = (Color32)graphic.color;
            Matrix4x4 matrix = skew.Skew();

            var width = drawingDimensions.z - drawingDimensions.x;
            var height = drawingDimensions.w - drawingDimensions.y;
            var min = width > height ? height * 0.5f : width * 0.5f;
            var radius0 = min;
            // radius1 is the inner edge of the ring, with thickness measured inward from the outer
            // radius.
            var radius1 = min - thickness;

            var centre = new Vector2(drawingDimensions.x + width * 0.5f, drawingDimensions.y + height * 0.5f);

            float per_edge = Mathf.PI * 2 / numEdge;
            var uv = DataUtility.GetOuterUV(sprite);
            var uvR = new Rect(uv.x, uv.y, uv.z - uv.x, uv.w - uv.y);
            float angle = fillAmount * Mathf.PI * 2;
            for (int i = 0; i <= numEdge; i++)
            {
                float v1 = per_edge * i;
                float v2 = clockwise ? startAngle - v1 : startAngle + v1;
                float cos = Mathf.Cos(v2);
                float sin = Mathf.Sin(v2);

                var uiVertex0 = matrix.MultiplyPoint(new Vector3((centre.x + cos * radius0), (centre.y + sin * radius0), 0));
                var _uv0 = GraphicTools.TransferUV(uiVertex0, posR, uvR);
                var uiVertex1 = matrix.MultiplyPoint(new Vector3((centre.x + cos * radius1), (centre.y + sin * radius1), 0));
                var _uv1 = GraphicTools.TransferUV(uiVertex1, posR, uvR);
                // Each quad is previous inner, previous outer, current outer, current inner, which
                // fixes the winding; step 0 only seeds slots 0 and 1. A full fill ends on the
                // start angle and so closes the ring. A partial fill rounds up to whole edges, as
                // in the fan version.
                verts[2] = new UIVertex() { position = uiVertex0, uv0 = _uv0, color = color };
                verts[3] = new UIVertex() { position = uiVertex1, uv0 = _uv1, color = color };

                if (i >= 1)
                {
                    toFill.AddUIVertexQuad(verts);
                }

                verts[0] = verts[3];
                verts[1] = verts[2];

                if (v1 > angle)
                {
                    break;
                }
            }
        }

        internal static bool HitTest(Vector2 point, Graphic graphics, Sprite spr, float thickness, bool fillcenter)
        {
            var drawingDimensions = GraphicTools.GetDrawingDimensions(graphics, spr, true);

            var width = drawingDimensions.z - drawingDimensions.x;
            var height = drawingDimensions.w - drawingDimensions.y;

            var min = width > height ? height * 0.5f : width * 0.5f;
            var pos = new Vector2(drawingDimensions.x + width * 0.5f, drawingDimensions.y + height * 0.5f);

            var offset = point - pos;
            var len = offset.magnitude;

            // Only the distance from the centre counts. For a 100 by 60 rect min is 30, so with
            // thickness 5 and fillcenter false a hit needs a distance between 25 and 30.
            return len < min && (fillcenter || len > (min - thickness));
        }
    }
}
