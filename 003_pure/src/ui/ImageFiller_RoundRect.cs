/*
 * Builds a rounded-rectangle mesh from a sprite by tracing its outline with GraphicTools.MoveTo,
 * LineTo and CurveTo, then filling it with a triangle fan. Fill stores the drawing rect, UV rect
 * and colour in static fields that the path helpers read, so those helpers only work inside a Fill
 * call. HitTest checks the plain bounding rect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using pure.utils.mathTools;

namespace pure.ui
{
    public static class ImageFiller_RoundRect
    {
        private static Rect  posR;
        private static Rect  uvR;
        private static Color32 c32;

        public static void Fill(Graphic graphic, Sprite sprite, VertexHelper toFill, Vector2 ellipse, Vector2 skew, bool preservAspect)
        {
            toFill.Clear();

            if (sprite == null)
                return;
            c32 = graphic.color;
            var startVert = toFill.currentVertCount;

            var drawingDimensions = GraphicTools.GetDrawingDimensions(graphic, sprite, preservAspect);
            posR = new Rect(drawingDimensions.x, drawingDimensions.y, drawingDimensions.z - drawingDimensions.x, drawingDimensions.w - drawingDimensions.y);
            var uv = DataUtility.GetOuterUV(sprite);
            uvR = new Rect(uv.x, uv.y, uv.z - uv.x, uv.w - uv.y);
            Matrix4x4 matrix = skew.Skew();

            // ellipse gives the corner size on each axis. The path starts right of the bottom-left
            // corner and runs counter-clockwise with y up. For posR (0,0,100,50) and ellipse
            // (10,10) it goes (10,0), (90,0), curves to (100,10), runs up to (100,40), and so on
            // back to (10,0). Each curve uses the sharp corner as its control point.
            move_to(toFill, posR.x + ellipse.x, posR.y, matrix);
            line_to(toFill, posR.xMax - ellipse.x, posR.y, matrix);
            curve_to(toFill, posR.xMax, posR.y, posR.xMax, posR.y + ellipse.y, matrix);
            line_to(toFill, posR.xMax, posR.yMax - ellipse.y, matrix);
            curve_to(toFill, posR.xMax, posR.yMax, posR.xMax - ellipse.x, posR.yMax, matrix);
            line_to(toFill, posR.x + ellipse.x, posR.yMax, matrix);
            curve_to(toFill, posR.x, posR.yMax, posR.x, posR.yMax - ellipse.y, matrix);
            line_to(toFill, posR.x, posR.y + ellipse.y, matrix);
            curve_to(toFill, posR.x, posR.y, posR.x + ellipse.x, posR.y, matrix);

            var endVert = toFill.currentVertCount;
            var numVert = endVert - startVert;
            // Fans from the first path vertex. The modulo wraps indices past the last vertex back
            // to the start, and listing idx + 2 before idx + 1 sets the winding. startVert is 0
            // after Clear, so relative and absolute indices agree.
            for (var idx = startVert; idx <= endVert; idx++)
            {
                toFill.AddTriangle(startVert, (idx + 2 - startVert) % numVert, (idx + 1 - startVert) % numVert);
            }
        }

        private static void move_to(VertexHelper vh, float x, float y, Matrix4x4 matrix)
        {
            var pos = matrix.MultiplyPoint(new Vector3(x, y));
            var uv = GraphicTools.TransferUV(pos, posR, uvR);
            GraphicTools.MoveTo(vh, pos, uv, c32);
        }

        private static void line_to(VertexHelper vh, float x, float y, Matrix4x4 matrix)
        {
            var pos = matrix.MultiplyPoint(new Vector3(x, y));
            var uv = GraphicTools.TransferUV(pos, posR, uvR);
            GraphicTools.LineTo(vh, pos, uv, c32);
        }

        private static void curve_to(VertexHelper vh, float cx, float cy, float x, float y, Matrix4x4 matrix)
        {
            // Both the endpoint and the control point are skewed before UV mapping, so the curve
            // is built in skewed space.
            var pos     = matrix.MultiplyPoint(new Vector3(x, y));
            var control = matrix.MultiplyPoint(new Vector3(cx, cy));
            var uv      = GraphicTools.TransferUV(pos, posR, uvR);
            var uvc     = GraphicTools.TransferUV(control, posR, uvR);
            GraphicTools.CurveTo(vh, control, pos, uvc, uv, c32, 10);
        }

        internal static bool HitTest(Vector2 point, Graphic graphics, Sprite spr)
        {
            var drawingDimensions = GraphicTools.GetDrawingDimensions(graphics, spr, true);
            return point.x > drawingDimensions.x && point.y > drawingDimensions.y && point.x < drawingDimensions.z && point.y < drawingDimensions.w;
        }
    }
}
