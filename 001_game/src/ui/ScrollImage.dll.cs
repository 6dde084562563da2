/*
 * Draws a sprite as a window that can be panned and zoomed inside the graphic's rect, either as a
 * quad or as a polygon approximating a circle. OnPopulateMesh limits the pan offset so the window
 * stays on the scaled sprite, then maps each vertex through calculate_uv to a texture coordinate.
 * Round builds also record their outline and triangle indices in _contours and _triangles, which
 * GetVertics and GetTriangles hand out. Property setters only mark the graphic dirty, so a change
 * shows after the canvas next rebuilds it.
 */
using System.Collections.Generic;
using pure.ui;
using pure.utils.mathTools;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace game.ui
{
    public abstract class ScrollImage_Dll : Graphic, IImage, ICanvasRaycastFilter, IMeshMask
    {
        [SerializeField]
        private float _startAngle;

        /// <summary>
        /// Scale applied to the sprite rect's size before the pan offset is limited; 1 leaves the
        /// sprite rect unchanged.
        /// </summary>
        private float _zoom = 1;

        [SerializeField]
        private int _numEdge = 20;

        [SerializeField]
        private Vector2 _position = Vector2.zero;
        
        /// <summary>
        /// Fraction of the graphic's size subtracted from position, so with (0.5, 0.5) position is
        /// the image point shown at the rect's centre, and with (0, 0) the point at its
        /// bottom-left.
        /// </summary>
        public Vector2 anchor = Vector2.zero;

        [SerializeField]
        private ImageShape _shape;

        [SerializeField]
        private Sprite _sprite;

        /// <summary>
        /// Outline points of the most recent Round build; null until one has run.
        /// </summary>
        private Vector3[] _contours;
        public float zoom
        {
            get { return _zoom; }
            set
            {
                // Equal values are ignored; a new zoom marks vertices, material and layout dirty.
                if (!_zoom.Equals(value))
                {
                    _zoom = value;
                    SetVerticesDirty();
                    SetMaterialDirty();
                    SetAllDirty();
                }
            }
        }

        public int numEdge
        {
            get { return _numEdge; }
            set
            {
                // Values below 3 are raised to 3, the fewest edges that enclose an area.
                value = value < 3 ? 3 : value;
                if (value != _numEdge)
                {
                    _numEdge = value;
                    SetVerticesDirty();
                }
            }
        }

        public Vector2 position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    SetVerticesDirty();
                }
            }
        }

        public float startAngle
        {
            get { return _startAngle; }
            set
            {
                // Clamping before the comparison means a value that clamps to the current angle
                // causes no rebuild.
                value = Mathf.Clamp(value, 0, 360);
                if (!value.Equals(_startAngle))
                {
                    _startAngle = value;
                    SetVerticesDirty();
                }
            }
        }

        public ImageShape shape
        {
            get { return _shape; }
            set
            {
                if (_shape != value)
                {
                    _shape = value;
                    SetVerticesDirty();
                }
            }
        }

        public Sprite sprite
        {
            get { return _sprite; }
            set
            {
                if (_sprite != value)
                {
                    _sprite = value;
                    // A new sprite can change both the material (alpha split texture) and the
                    // texture coordinates, so both are marked dirty.
                    SetMaterialDirty();
                    SetVerticesDirty();
                }
            }
        }

        public Sprite overrideSprite { get; set; }

        public override Material material
        {
            get
            {
                // An explicitly assigned material wins; otherwise a sprite with an alpha split
                // texture gets the ETC1 material.
                if (m_Material)
                {
                    return m_Material;
                }

                if (_sprite && _sprite.associatedAlphaSplitTexture)
                {
                    return Image.defaultETC1GraphicMaterial;
                }
                else
                {
                    return defaultMaterial;
                }
            }
            set { base.material = value; }
        }

        public override Texture mainTexture
        {
            // Falls back to the white texture when there is no sprite, although OnPopulateMesh
            // then draws nothing.
            get { return _sprite != null ? _sprite.texture : Graphic.s_WhiteTexture; }
        }

        public void GetVertics(List<Vector3> contours)
        {
            // Appends the outline from the most recent Round build; before any Round build nothing
            // is added.
            if (_contours != null)
                contours.AddRange(_contours);
        }

        public void GetTriangles(List<int> to)
        {
            // Appends the most recent Round build's indices; index i refers to the vertex at
            // _contours[i].
            to.AddRange(_triangles);
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            // Without a sprite the mesh is left empty.
            if (!_sprite)
            {
                return;
            }

            var transformRect = GetPixelAdjustedRect();
            // Packed as (xMin, yMin, xMax, yMax) for the quad's corners.
            Vector4 rectR = new Vector4(transformRect.x, transformRect.y, transformRect.xMax, transformRect.yMax);

            Vector4 uvR = DataUtility.GetOuterUV(sprite);
            Rect imageRect = _sprite.rect;
            // Only the size is scaled, the origin stays, so xMax and yMax grow with zoom.
            imageRect.size = imageRect.size * _zoom;
            Rect uvRect = new Rect(uvR.x, uvR.y, uvR.z - uvR.x, uvR.w - uvR.y);
            Vector2 size = transformRect.size;
            size.x *= anchor.x;
            size.y *= anchor.y;
            // offset is the image coordinate that lands on the rect's bottom-left corner; e.g. a
            // 200-wide rect with anchor.x 0.5 and position.x 500 gives offset.x 400.
            Vector3 offset = _position - size;
            if (offset.x < 0)
                offset.x = 0;
            // The lower bound is applied first and the upper second, so when the scaled image is
            // narrower than the rect the upper bound is negative and wins; continuing the example
            // with a 512-wide sprite rect at x 0 and zoom 1, 400 is limited to 512 - 200 = 312.
            if (offset.x > (imageRect.xMax - transformRect.width))
                offset.x = (imageRect.xMax - transformRect.width);
            if (offset.y < 0)
                offset.y = 0;
            if (offset.y > (imageRect.yMax - transformRect.height))
                offset.y = (imageRect.yMax - transformRect.height);

            switch (shape)
            {
                case ImageShape.Rect:
                    // Shared VectorMath buffers; all four entries are rewritten here before the
                    // quad is added.
                    Vector3[] verts = VectorMath.verts;
                    UIVertex[] uv = VectorMath.vertex;
                    // Corners go bottom-left, top-left, top-right, bottom-right.
                    verts[0] = new Vector3(rectR.x, rectR.y);
                    verts[1] = new Vector3(rectR.x, rectR.w);
                    verts[2] = new Vector3(rectR.z, rectR.w);
                    verts[3] = new Vector3(rectR.z, rectR.y);

                    for (int i = 0; i < 4; i++)
                    {
                        uv[i].position = verts[i];
                        uv[i].uv0 = calculate_uv(transformRect, offset, verts[i], imageRect, uvRect);
                        uv[i].color = color;
                    }

                    toFill.AddUIVertexQuad(uv);
                    break;
                case ImageShape.Round:
                {
                    // Angle per edge: numEdge 20 gives 2π/20, i.e. 18° steps.
                    float radian = (2 * Mathf.PI) / numEdge;
                    Vector2 center = transformRect.position + (transformRect.size * 0.5f);
                    // The radius is half the larger side, so the circle covers the whole rect; a
                    // 200x100 rect gives r = 100, reaching 50 beyond the top and bottom edges.
                    float r = transformRect.width > transformRect.height ? transformRect.width : transformRect.height;
                    r *= 0.5f;
                    _contours = new Vector3[numEdge + 1];
                    _triangles.Clear();
                    Vector3 pos = new Vector3();
                    // Runs numEdge + 1 times starting at angle 0 (right of the centre) and going
                    // counterclockwise; the last vertex, at 2π, lands on the same spot as vertex
                    // 0.
                    for (int i = 0; i <= numEdge; i++)
                    {
                        float angle = radian * i;
                        float cos = Mathf.Cos(angle);
                        float sin = Mathf.Sin(angle);
                        pos = new Vector3(center.x + cos * r, center.y + sin * r);
                        Vector2 texCoord = calculate_uv(transformRect, offset, pos, imageRect, uvRect);
                        toFill.AddVert(pos, color, texCoord);
                        // Triangles fan out from vertex 0, which lies on the circle, pairing each
                        // new vertex with its predecessor; the same indices are mirrored into
                        // _triangles for GetTriangles.
                        if (i >= 1)
                        {
                            toFill.AddTriangle(0, i, i - 1);
                            _triangles.Add(0);
                            _triangles.Add(i);
                            _triangles.Add(i - 1);
                        }

                        _contours[i] = pos;
                    }

                    // Closing triangle joining vertex 0, the last vertex and vertex 1.
                    toFill.AddTriangle(0, numEdge, 1);
                    _triangles.Add(0);
                    _triangles.Add(numEdge);
                    _triangles.Add(1);
                    break;
                }
            }
        }

        private static Vector2 calculate_uv(Rect transformRect, Vector3 offset, Vector3 pos, Rect imageRect,
            Rect uvR)
        {
            // Shifts pos into rect-local coordinates and adds the pan offset, giving a point in
            // the scaled image's space, which TransferUV converts using imageRect and the sprite's
            // outer UV rect.
            pos = new Vector3(pos.x - transformRect.x, pos.y - transformRect.y) + offset;
            return GraphicTools.TransferUV(pos, imageRect, uvR);
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            // Always false, so raycasts never register on this graphic.
            return false;
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();

            if (!sprite)
            {
                // Clearing the alpha texture when there is no sprite keeps an earlier sprite's
                // split alpha off the renderer.
                canvasRenderer.SetAlphaTexture(null);
                return;
            }

            Texture2D alphaTex = sprite.associatedAlphaSplitTexture;
            // Set only when the sprite has an alpha split texture.
            if (alphaTex)
                canvasRenderer.SetAlphaTexture(alphaTex);
        }

        bool IImage.enabled
        {
            // Explicit interface member forwarding to the component's own enabled flag.
            get { return base.enabled; }
            set { base.enabled = value; }
        }

        private List<int> _triangles = new List<int>();
        Transform IMeshMask.transform => base.transform;
    }
}
