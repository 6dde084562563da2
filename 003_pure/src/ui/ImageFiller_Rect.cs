/*
 * Builds sprite-textured rectangles into a VertexHelper: a full quad over the drawing rect with
 * optional skew, a quad at a given position, or a hollow frame of four border strips. Every path
 * ends in a quad builder that lays out four corners, may transform them by a matrix, and gets each
 * UV from GraphicTools.TransferUV using the drawing rect and the sprite's outer UV rect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using pure.utils.mathTools;


namespace pure.ui
{
    internal static class ImageFiller_Rect
    {
        internal static void Fill(Graphic graphic, Sprite sprite, VertexHelper toFill, bool keepAspect, Vector2 skew)
        {
            toFill.Clear();
            // Drawing dimensions are (xMin, yMin, xMax, yMax); posR and uvR turn those corner
            // pairs into Rects for TransferUV.
            var drawingDimensions = GraphicTools.GetDrawingDimensions(graphic, sprite, keepAspect);
            var posR = new Rect(drawingDimensions.x, drawingDimensions.y, drawingDimensions.z - drawingDimensions.x, drawingDimensions.w - drawingDimensions.y);
            var uv = DataUtility.GetOuterUV(sprite);
            var uvR = new Rect(uv.x, uv.y, uv.z - uv.x, uv.w - uv.y);
            // A zero skew maps to identity, which lets add_quad skip the multiply.
            Matrix4x4 matrix = skew == Vector2.zero ? Matrix4x4.identity : skew.Skew();

            add_quad(toFill, drawingDimensions, posR, uvR, graphic.color, matrix);
        }

        internal static void Fill(Graphic graphic, Sprite sprite, Vector4 position, VertexHelper toFill)
        {
            // This overload does not clear toFill, so the quad is appended to existing geometry.
            // It uses the given position instead of the graphic's drawing rect.
            var posR = new Rect(position.x, position.y, position.z - position.x, position.w - position.y);
            var uv = DataUtility.GetOuterUV(sprite);
            var uvR = new Rect(uv.x, uv.y, uv.z - uv.x, uv.w - uv.y);
            add_quad(toFill, position, posR, uvR, graphic.color, Matrix4x4.identity);
        }

        internal static void Fill(Graphic graphic, Sprite sprite, VertexHelper toFill, bool keepAspect, Vector2 skew, float thickness)
        {
            toFill.Clear();
            var drawingDimensions = GraphicTools.GetDrawingDimensions(graphic, sprite, keepAspect);
            var posR = new Rect(drawingDimensions.x, drawingDimensions.y, drawingDimensions.z - drawingDimensions.x, drawingDimensions.w - drawingDimensions.y);
            var uv = DataUtility.GetOuterUV(sprite);
            var uvR = new Rect(uv.x, uv.y, uv.z - uv.x, uv.w - uv.y);

            Matrix4x4 matrix = skew.Skew();
            Color color = graphic.color;

            float x = posR.x; //dx0
            float y = posR.y; //dy0
            float width = posR.width;
            float height = posR.height;
            float xMax = posR.xMax; //dx1
            float yMax = posR.yMax; //dy1

            // The strips wrap the border without overlap. For posR (0,0,100,50) and thickness 10
            // they are bottom (0,0,90,10), right (90,0,10,40), top (10,40,90,10) and left
            // (0,10,10,40). UVs are computed against the whole posR, not each strip.
            AddQuad(toFill, new Rect(x, y, (width - thickness), thickness), posR, uvR, color, matrix); // 下
            AddQuad(toFill, new Rect(xMax - thickness, y, thickness, height - thickness), posR, uvR, color, matrix);
            AddQuad(toFill, new Rect(x + thickness, yMax - thickness, width - thickness, thickness), posR, uvR, color, matrix); // 上
            AddQuad(toFill, new Rect(x, y + thickness, thickness, height - thickness), posR, uvR, color, matrix);
        }

        private static void AddQuad(VertexHelper toFill, Rect area, Rect posR, Rect uvR, Color color, Matrix4x4 matrix)
        {
            var v = new Vector4(area.x, area.y, area.xMax, area.yMax);

            add_quad(toFill, v, posR, uvR, color, matrix);
        }


        private static void add_quad(VertexHelper toFill, Vector4 v, Rect posR, Rect uvR, Color color, Matrix4x4 matrix)
        {
            var col = (Color32)color;

            // These are static arrays on VectorMath that each call overwrites, so the quad is
            // handed to AddUIVertexQuad before anything else can refill them.
            var verts = VectorMath.verts;
            var vt = VectorMath.vertex;

            // Corners run bottom-left, top-left, top-right, bottom-right, and AddUIVertexQuad
            // splits them into triangles 0-1-2 and 2-3-0.
            verts[0] = new Vector3(v.x, v.y);
            verts[1] = new Vector3(v.x, v.w);
            verts[2] = new Vector3(v.z, v.w);
            verts[3] = new Vector3(v.z, v.y);

            var norm = matrix == Matrix4x4.identity;
            for (var i = 0; i < 4; i++)
            {
                var pos = norm ? verts[i] : matrix.MultiplyPoint(verts[i]);

                vt[i].position = pos;
                // The UV comes from the position after the skew, not from the original corner.
                vt[i].uv0      = GraphicTools.TransferUV(pos, posR, uvR);
                vt[i].color =  col;
            }

            toFill.AddUIVertexQuad(vt);
        }

        /// <summary>
        /// Uses the same corner layout as add_quad but applies no matrix, so it matches add_quad's
        /// identity path.
        /// </summary>
        internal static void AddQuad(VertexHelper toFill, Vector4 v, Rect posR, Rect uvR, Color color)
        {
            var verts = VectorMath.verts;
            var vt = VectorMath.vertex;
            var col = (Color32)color;

            verts[0] = new Vector3(v.x, v.y);
            verts[1] = new Vector3(v.x, v.w);
            verts[2] = new Vector3(v.z, v.w);
            verts[3] = new Vector3(v.z, v.y);

            for (var i = 0; i < 4; i++)
            {
                var pos = verts[i];
                vt[i].position = pos;
                vt[i].uv0      = GraphicTools.TransferUV(pos, posR, uvR);
                vt[i].color    = col;
            }

            toFill.AddUIVertexQuad(vt);
        }

        internal static bool HitTest(Vector2 point, Graphic graphics, Sprite spr)
        {
            // Always uses the aspect-preserved rect. The strict comparisons make a point exactly
            // on an edge a miss.
            var drawingDimensions = GraphicTools.GetDrawingDimensions(graphics, spr, true);
            return point.x > drawingDimensions.x && point.y > drawingDimensions.y && point.x < drawingDimensions.z && point.y < drawingDimensions.w;
        }
    }
}
