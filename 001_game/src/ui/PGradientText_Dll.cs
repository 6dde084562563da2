/*
 * Recolours the glyphs of a text graphic with a Gradient after the base text mesh has been
 * generated. OnPopulateMesh keeps the base vertices and, depending on the fill mode, builds one
 * gradient box per glyph, one per text line or one for the whole text. For each box,
 * CaculateColorArea splits it into bands, one band for each pair of adjacent colour keys, and maps
 * their corners through the box matrix. PaintCharacter then clips every glyph quad against every
 * band and emits the pieces with interpolated uv and colour. PaintCharacter reads the instance's
 * _colorAreas, so CaculateColorArea must run first for each box, and the static scratch quads are
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using pure.lang;
using pure.ui;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    public abstract class PGradientText_Dll : TextBase, ILangElement, IValueField<string>
    {
        #region rotate

        /// <summary>
        /// 左上是0点顺时针
        /// </summary>
        public float rotate
        {
            get => _rotate;
            set
            {
                // Comparing before assigning means that setting the same angle again does not
                // force a mesh rebuild.
                if (!_rotate.Equals(value))
                {
                    _rotate = value;
                    SetVerticesDirty();
                }
            }
        }

        #endregion

        #region gradient

        /// <summary>
        /// Single stretches the whole gradient over each glyph. Line stretches it over each run of
        /// glyphs detected as one line. All stretches it over the bounds of the entire text.
        /// </summary>
        public enum FillMode
        {
            Single,
            Line,
            All
        }

        public FillMode fillMode
        {
            get => _fillMode;
            set
            {
                if (_fillMode != value)
                {
                    _fillMode = value;
                    SetVerticesDirty();
                }
            }
        }


        public Gradient gradient
        {
            get => _gradient;
            set
            {
                if (_gradient != value)
                {
                    _gradient = value;
                    SetVerticesDirty();
                }
            }
        }

        #endregion


        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            base.OnPopulateMesh(toFill);
            // With fewer than two keys there are no bands (keyCount - 1), so PaintCharacter would
            // emit nothing. Returning here keeps the base-coloured mesh instead of blanking the
            // text.
            if (_gradient.colorKeys.Length < 2) return;
            // The flag stays set only while the gradient fill rewrites the mesh, and the finally
            // block clears it even if a fill throws.
            m_DisableFontTextureRebuiltCallback = true;
            try
            {
                switch (_fillMode)
                {
                    case FillMode.Single: FillSingle(toFill); break;
                    case FillMode.Line: FillLine(toFill); break;
                    case FillMode.All: FillColorAll(toFill); break;
                }
            }
            finally
            {
                m_DisableFontTextureRebuiltCallback = false;
            }
        }


        /// <summary>
        /// The vertices are read as 4 per glyph, so the vertex count is expected to be a multiple
        /// of 4. Each glyph gets its own box built from its own bounds, so every glyph shows the
        /// full gradient.
        /// </summary>
        private void FillSingle(VertexHelper toFill)
        {
            using (RecycleListVO<UIVertex> a = new RecycleListVO<UIVertex>())
            {
                int vertCount = toFill.currentVertCount;
                List<UIVertex> vts = a.list;
                vts.Capacity = vertCount;
                UIVertex v = new UIVertex();
                for (int i = 0; i < vertCount; i++)
                {
                    toFill.PopulateUIVertex(ref v, i);
                    vts.Add(v);
                }

                // The helper is cleared only after all vertices are copied out, because
                // PaintCharacter appends the replacement vertices to this same helper.
                toFill.Clear();
                for (int i = 0; i < vertCount; i += 4)
                {
                    charQuad0[0] = vts[i + 0];
                    charQuad0[1] = vts[i + 1];
                    charQuad0[2] = vts[i + 2];
                    charQuad0[3] = vts[i + 3];
                    Rect rect = charQuad0.CaculateBoundary();
                    Matrix4x4 matrix = MatrixUtils.BuildGradientBox(rect, _rotate);
                    // This must run before PaintCharacter, which reads the _colorAreas it fills
                    // for this glyph's box.
                    CaculateColorArea(matrix, rect); //计算颜色面积
                    Matrix4x4 inv = matrix.inverse;
                    PaintCharacter(toFill, charQuad0, inv);
                }
            }
        }

        /// <summary>
        /// Groups glyph quads into lines by watching the leftmost x of each quad. When it moves
        /// left of the previous quad's, a new line has begun. For example, quads starting at x 0,
        /// 10 and 20 and then one at 0 flush the first three as one line.
        /// </summary>
        private void FillLine(VertexHelper toFill)
        {
            int vertCount = toFill.currentVertCount;
            using (RecycleListVO<UIVertex> a = new RecycleListVO<UIVertex>())
            using (RecycleListVO<UIVertex> b = new RecycleListVO<UIVertex>())
            {
                List<UIVertex> vts = a.list;
                vts.Capacity = vertCount;
                UIVertex v = new UIVertex();
                for (int i = 0; i < vertCount; i++)
                {
                    toFill.PopulateUIVertex(ref v, i);
                    vts.Add(v);
                }

                toFill.Clear();

                // Negative infinity keeps the first quad from ever triggering a flush of an empty
                // line.
                float prevX = float.NegativeInfinity;
                List<UIVertex> lines = b.list;
                for (int i = 0; i < vertCount; i += 4)
                {
                    charQuad0[0] = vts[i + 0];
                    charQuad0[1] = vts[i + 1];
                    charQuad0[2] = vts[i + 2];
                    charQuad0[3] = vts[i + 3];
                    float x = Mathf.Min(charQuad0[0].position.x, charQuad0[1].position.x, charQuad0[2].position.x,
                                        charQuad0[3].position.x);
                    if (x < prevX)
                    {
                        // DrawSingleLine uses charQuad1, not charQuad0, because charQuad0 still
                        // holds the current quad, which is added to the next line only after this
                        // flush.
                        DrawSingleLine(lines, toFill);
                        lines.Clear();
                    }

                    // UIVertex is a struct, so the list stores copies, and charQuad0 can be
                    // overwritten on the next pass.
                    lines.AddRange(charQuad0);
                    prevX = x;
                }

                // The last line never meets a leftward jump, so it is flushed here.
                if (lines.Count != 0) DrawSingleLine(lines, toFill);
            }
        }


        private void DrawSingleLine(List<UIVertex> verts, VertexHelper toFill)
        {
            if (verts.Count >= 4) //最少绘制一两个字符
            {
                // One box spans the bounds of all the line's vertices, so the gradient runs across
                // the whole line rather than restarting for each glyph.
                Rect rect = verts.CaculateBoundary();
                Matrix4x4 matrix = MatrixUtils.BuildGradientBox(rect, _rotate);
                Matrix4x4 inv = matrix.inverse;

                CaculateColorArea(matrix, rect); //计算颜色面积
                int c = verts.Count;
                for (int i = 0; i < c; i += 4)
                {
                    charQuad1[0] = verts[i + 0];
                    charQuad1[1] = verts[i + 1];
                    charQuad1[2] = verts[i + 2];
                    charQuad1[3] = verts[i + 3];
                    PaintCharacter(toFill, charQuad1, inv);
                }
            }
        }

        /// <summary>
        /// The bounds, the box and the colour areas are computed once from all vertices, and the
        /// same bands are then clipped against every glyph.
        /// </summary>
        private void FillColorAll(VertexHelper toFill)
        {
            using (RecycleListVO<UIVertex> a = new RecycleListVO<UIVertex>())
            {
                int vertCount = toFill.currentVertCount;
                List<UIVertex> vts = a.list;
                vts.Capacity = vertCount;
                UIVertex v = new UIVertex();
                for (int i = 0; i < vertCount; i++)
                {
                    toFill.PopulateUIVertex(ref v, i);
                    vts.Add(v);
                }

                Rect rect = vts.CaculateBoundary();
                Matrix4x4 matrix = MatrixUtils.BuildGradientBox(rect, _rotate);
                CaculateColorArea(matrix, rect); //计算颜色面积
                Matrix4x4 inv = matrix.inverse;
                toFill.Clear();
                for (int i = 0; i < vertCount; i += 4)
                {
                    charQuad0[0] = vts[i + 0];
                    charQuad0[1] = vts[i + 1];
                    charQuad0[2] = vts[i + 2];
                    charQuad0[3] = vts[i + 3];
                    PaintCharacter(toFill, charQuad0, inv);
                }
            }
        }


        /// <summary>
        /// Each band polygon is intersected with the glyph's bounding rect. Any result with at
        /// least 3 points is added as a triangle fan anchored at its first vertex. With 4 clip
        /// points starting at s, the fan is (s, s+1, s+2) and (s, s+2, s+3). A glyph piece outside
        /// every band adds nothing.
        /// </summary>
        private void PaintCharacter(VertexHelper tofill, UIVertex[] qs, Matrix4x4 inv)
        {
            Rect rect = qs.CaculateBoundary();
            int i = 0;
            int c = _colorAreas.Length;
            while (i < c)
            {
                ColorArea area = _colorAreas[i];
                var polygon = area.contours;
                Vector2[] clips = RectMath2F.PolygenIntersect(polygon, rect);
                if (clips.Length >= 3)
                {
                    int start = tofill.currentVertCount;
                    foreach (Vector2 pos in clips) tofill.AddVert(CalCharVert(pos, qs, inv, area));

                    int l = clips.Length;
                    for (int j = 1; j < l - 1; j++) tofill.AddTriangle(start, start + j, start + j + 1);
                }

                i++;
            }
        }

        /// <summary>
        /// The uv is interpolated linearly between quad corners 0 and 2, taking their positions as
        /// the extremes.
        /// </summary>
        private static UIVertex CalCharVert(Vector2 pos, UIVertex[] quad, Matrix4x4 inv, ColorArea colorArea)
        {
            UIVertex vertex = new UIVertex {position = pos};
            Vector2 vec2 = default;
            Vector3 v0 = quad[0].position;
            Vector3 v1 = quad[2].position;
            Vector2 u0 = quad[0].uv0;
            Vector2 u1 = quad[1].uv0;
            Vector2 u2 = quad[2].uv0;

            // When corners 1 and 2 differ in uv x, the uv x axis follows position y and uv y
            // follows position x. Otherwise the axes match, and a point halfway across in x gets
            // the uv x halfway between u0.x and u2.x.
            if (!u2.x.Equals(u1.x))
            {
                vec2.x = Mathf.Lerp(u0.x, u2.x, (pos.y - v0.y) / (v1.y - v0.y));
                vec2.y = Mathf.Lerp(u0.y, u2.y, (pos.x - v0.x) / (v1.x - v0.x));
            }
            else
            {
                vec2.x = Mathf.Lerp(u0.x, u2.x, (pos.x - v0.x) / (v1.x - v0.x));
                vec2.y = Mathf.Lerp(u0.y, u2.y, (pos.y - v0.y) / (v1.y - v0.y));
            }

            vertex.uv0 = vec2;
            // The colour comes from the band, evaluated at this position with the inverse box
            // matrix.
            vertex.color = colorArea.Caculate(pos, inv);
            return vertex;
        }


        /// <summary>
        /// Areas are reallocated only when the key count changes, so repeated repaints reuse the
        /// same objects.
        /// </summary>
        private void CaculateColorArea(Matrix4x4 matrix, Rect rect)
        {
            GradientColorKey[] keys = _gradient.colorKeys;
            int keyCount = keys.Length;
            if (_colorAreas == null || _colorAreas.Length != keyCount - 1)
            {
                _colorAreas = new ColorArea[keyCount - 1];
                for (int i = 0; i < _colorAreas.Length; i++) _colorAreas[i] = new ColorArea();
            }


            for (int i = 0; i < keyCount - 1; i++)
            {
                GradientColorKey key0 = keys[i];
                GradientColorKey key1 = keys[i + 1];
                // The band's end colours are the gradient evaluated at the two key times, so they
                // include the gradient's alpha at those points.
                _colorAreas[i].a = _gradient.Evaluate(key0.time);
                _colorAreas[i].b = _gradient.Evaluate(key1.time);
                Rect area = rect;
                // A band covers the box's y range between its two key times. For a rect with y 0
                // and height 100 and keys at 0.2 and 0.6, the band has y 20 and height 40.
                area.y = rect.y + rect.height * key0.time;
                area.height = (key1.time - key0.time) * rect.height;
                // The stored rect is the unextended slice. Only the contour polygon below is
                // stretched to the box edges.
                _colorAreas[i].rect = area;
                // The first and last bands' polygons reach the box edges, where they keep their end
                // colour, so no part of a glyph is left without a band.
                if (i == 0) area.yMin = rect.y;
                if (i == keyCount - 2) area.yMax = rect.yMax;
                Vector2[] contours = _colorAreas[i].contours;
                // The band's four corners are mapped through the box matrix into mesh space, where
                // PaintCharacter clips glyphs against them.
                contours[0] = matrix.MultiplyPoint(new Vector2(area.x, area.y));
                contours[1] = matrix.MultiplyPoint(new Vector2(area.xMax, area.y));
                contours[2] = matrix.MultiplyPoint(new Vector2(area.xMax, area.yMax));
                contours[3] = matrix.MultiplyPoint(new Vector2(area.x, area.yMax));
            }
        }

        #region multiLang

        /// <summary>
        /// This defaults to true, so new instances take part in multi-language handling unless it
        /// is switched off.
        /// </summary>
        [SerializeField] private bool _multiLang = true;

        /// <summary>
        /// 是否使用多语言
        /// </summary>
        public bool multiLang
        {
            get => _multiLang;
            set => _multiLang = value;
        }


        /// <summary>
        /// The content offered for translation is whatever text is currently shown.
        /// </summary>
        public string langContent => text;

        [SerializeField] private string _langKey = string.Empty;

        public string langKey
        {
            get => _langKey;
            set => _langKey = value;
        }

        #endregion


        #region value

        /// <summary>
        /// Goes through the text property, like SetValue, so assigning text follows the base
        /// class's normal path.
        /// </summary>
        public void Restore(string val)
        {
            text = val;
        }

        void IValueField<string>.SetValue(string val)
        {
            text = val;
        }

        string IValueField<string>.GetValue()
        {
            // Reads the serialized backing field directly rather than the text property.
            return m_Text;
        }

        #endregion

        #region 可映射字段

        [SerializeField] private float _rotate;

        [SerializeField]
        private Gradient _gradient = new Gradient();

        [SerializeField]
        // ReSharper disable once InconsistentNaming
        private FillMode _fillMode;

        /// <summary>
        /// Rebuilt or refilled by CaculateColorArea for every box, and only valid for the box it
        /// was last computed for.
        /// </summary>
        private ColorArea[] _colorAreas;

        #endregion

        #region 静态

        /// <summary>
        /// These are shared scratch quads across all instances, and each use overwrites all four
        /// slots before reading them.
        /// </summary>
        private static UIVertex[] charQuad0 = new UIVertex[4];
        private static UIVertex[] charQuad1 = new UIVertex[4];

        #endregion
    }
}
