/*
 * Draws the navigation route from the follow target to the map guide destination as a textured
 * strip of quads. Tick is throttled by interval and asks PathGuideManager for the destination. It
 * re-runs pathfinding only when the destination changed or the source moved by threshold, and it
 * clears the path when there is no destination or it is within minDistance. OnPopulateMesh maps
 * each path point through the parent MapControl_Dll, shifts it by the shared offset and emits
 * joined quads clipped to the rect or the inscribed circle. Layout sizes follow the sprite's
 * native size.
 */
using System;
using game.ai.entity;
using game.ai.machine;
using game.manager;
using game.mono.range;
using pure.physic;
using pure.refactor;
using pure.ticker;
using pure.ui;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Sprites;
using UnityEngine.UI;
using Mathf = UnityEngine.Mathf;

namespace game.ui
{
    public abstract class MapGuidePath_Dll : Graphic, ILayoutElement, IMapControl, ITicker
    {
        /// <summary>
        /// Path points are drawn relative to this offset, so only a real change rebuilds the mesh.
        /// </summary>
        private Vector2 _offset;

        public Vector2 offset
        {
            get => _offset;
            set
            {
                if (_offset != value)
                {
                    _offset = value;
                    SetVerticesDirty();
                }
            }
        }

        public float cameraRotate { get; set; }

        /// <summary>
        /// Each vertex sits this far to either side of the path line, so the strip is twice this
        /// value wide.
        /// </summary>
        [SerializeField]
        [PropertyDescriptor("线条粗细")]
        private float _thickness = 10;

        public float thickness
        {
            get => _thickness;
            set
            {
                if (!value.Equals(_thickness))
                {
                    _thickness = value;
                    SetVerticesDirty();
                }
            }
        }

        [PropertyDescriptor("检测间隔（秒）")]
        public float interval = 1;

        [PropertyDescriptor("主角位置变化阈值")]
        public float threshold = 1;

        [PropertyDescriptor("最短距离", "如果目标地距离主角小于最短距离，不绘制路径")]
        public float minDistance = 10;
        
        [SerializeField]
        private Sprite _sprite;

        [PropertyDescriptor("形状")]
        public ImageShape shape;

        /// <summary>
        /// Holds the last successful pathfinding result; null means nothing is drawn.
        /// </summary>
        private NavCppPath[] _paths;

        /// <summary>
        /// These remember the last tick time and the destination and source of the last
        /// pathfinding, for throttling and change detection.
        /// </summary>
        private double _prevTime;
        private Vector3 _prevDst;
        private Vector3 _prevSrc;

        [SerializeField]
        private MapControl_Dll _control;

        public Sprite sprite
        {
            get => _sprite;
            set
            {
                if (_sprite == value) return;
                _sprite = value;
                SetMaterialDirty();
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// An explicit material wins. Otherwise the ETC1 alpha-split material is used when the
        /// sprite has a separate alpha texture, and the default material in every other case.
        /// </summary>
        public override Material material
        {
            get
            {
                if (m_Material) return m_Material;
                if (_sprite && _sprite.associatedAlphaSplitTexture != null)
                    return Image.defaultETC1GraphicMaterial;
                return defaultMaterial;
            }
            set => base.material = value;
        }

        public override Texture mainTexture
        {
            get
            {
                return _sprite != null
                    ? _sprite.texture
                    : s_WhiteTexture;
            }
        }

        /// <summary>
        /// Example: a sprite at 200 pixels per unit on a canvas with reference 100 gives 2, so a
        /// 64-pixel-wide sprite prefers a width of 32.
        /// </summary>
        public float pixelsPerUnit
        {
            get
            {
                var spritePixelsPerUnit = 100f;
                if (_sprite)
                {
                    spritePixelsPerUnit = _sprite.pixelsPerUnit;
                }

                var referencePixelsPerUnit = 100f;
                if (canvas)
                    referencePixelsPerUnit = canvas.referencePixelsPerUnit;
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        /// <summary>
        ///   <para>See LayoutElement.minWidth.</para>
        /// </summary>
        public float minWidth => 0f;

        /// <summary>
        ///   <para>See LayoutElement.preferredWidth.</para>
        /// </summary>
        public float preferredWidth
        {
            get
            {
                return _sprite == null
                    ? 0f
                    : _sprite.rect.size.x / pixelsPerUnit;
            }
        }

        /// <summary>
        ///   <para>See LayoutElement.flexibleWidth.</para>
        /// </summary>
        public float flexibleWidth => -1f;

        /// <summary>
        ///   <para>See LayoutElement.minHeight.</para>
        /// </summary>
        public float minHeight => 0f;

        /// <summary>
        ///   <para>See LayoutElement.preferredHeight.</para>
        /// </summary>
        public float preferredHeight
        {
            get
            {
                return _sprite == null
                    ? 0f
                    : _sprite.rect.size.y / pixelsPerUnit;
            }
        }

        /// <summary>
        ///   <para>See LayoutElement.flexibleHeight.</para>
        /// </summary>
        public float flexibleHeight => -1f;

        /// <summary>
        ///   <para>See LayoutElement.layoutPriority.</para>
        /// </summary>
        public int layoutPriority => 0;

        public void OnSceneChange()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!_control)
            {
                _control = GetComponentInParent<MapControl_Dll>();
            }
        }

        void ITicker.Tick(double now)
        {
            // Runs only for a model entity with a navigation scene, and only once interval has
            // passed in the units of now.
            if (!(SceneCenter.followTarget is IModelEntity en) ||
                en.navScene is not { } scene ||
                now - _prevTime < interval)
                return;
            _prevTime = now;
            var src = en.position;
            if (PathGuideManager.TryFindLocation(GuideType.Map, out var dst))
            {
                // Example with minDistance 10: a destination 8 units away skips this block and
                // falls through to clearing the path.
                if ((src - dst).sqrMagnitude >= minDistance.Sqr())
                {
                    // Movement is measured on the ToVec2 projection of the source change, compared
                    // squared against threshold.
                    if (dst != _prevDst || (src - _prevSrc).ToVec2().sqrMagnitude >= threshold.Sqr())
                    {
                        _prevDst = dst;
                        _prevSrc = src;
                        var ctx = new PathFindContext
                        {
                            source = src,
                            destiny = dst,
                            radius = en.radius,
                            loopAdd = en.data.pathFindLoopAdd
                        };
                        // On success the new route replaces the old one. On failure any old route
                        // is dropped, so an outdated path is not left on screen.
                        if (scene.FindPath(ctx, out var paths).HasFlag(PathFoundResult.Success))
                        {
                            _paths = paths;
                            SetVerticesDirty();
                            return;
                        }

                        if (_paths == null) return;

                        _paths = null;
                        SetVerticesDirty();
                    }

                    // When neither the destination nor the source changed enough, the current path
                    // is kept as it is.
                    return;
                }
            }

            // Reached when there is no destination or it is too close: any drawn path is removed.
            if (_paths != null)
            {
                _paths = null;
                SetVerticesDirty();
            }

            _prevTime = now;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            if (!_sprite || _paths is not { Length: > 0 }) return;
            var rect = GetPixelAdjustedRect();
            var pivot = rectTransform.pivot;
            // padding is the rect size scaled by the pivot. Each point becomes its map position
            // minus offset plus padding plus the rect origin.
            var padding = rect.size;
            padding.x *= pivot.x;
            padding.y *= pivot.y;
            var defOffset = offset - padding;
            // The pooled list is released when this using scope ends.
            using var disposable = new RecycleListVO<Vector3>();
            var ps = disposable.list;
            // Points from all returned paths are joined into one polyline, and consecutive
            // duplicates within a path are dropped.
            foreach (var path in _paths)
            {
                var prev = Vector3.zero;
                for (var i = 0; i < path.paths.Length; i++)
                {
                    var p3 = path.paths[i].ToVec3();
                    _control.TryWorld2Map(p3, out var screen);
                    Vector3 p = screen - defOffset + rect.position;
                    if (ps.Count != 0 && p == prev) continue;

                    ps.Add(p);
                    prev = p;
                }
            }

            // At least two points are needed to form a segment.
            if (ps.Count <= 1) return;
            var outer = DataUtility.GetOuterUV(_sprite);
            var verts = VectorMath.verts;
            var vplaces = VectorMath.vertex;
            var uv = VectorMath.uvs;
            // These UV corners follow the vertex order below: start minus, start plus, end plus,
            // end minus.
            uv[0] = new Vector2(outer.x, outer.y);
            uv[1] = new Vector2(outer.x, outer.w);
            uv[2] = new Vector2(outer.z, outer.w);
            uv[3] = new Vector2(outer.z, outer.y);
            var hp = Vector3.zero;
            var prevOff = Vector3.zero;
            var first = false;
            var center = rect.position + rect.size * 0.5f;
            // r is half the smaller side, giving the circle inscribed around the rect centre that
            // the Round shape clips to.
            var r = (rect.width > rect.height ? rect.height : rect.width) * 0.5f;
            for (var i = 0; i < ps.Count; i++)
            {
                var p = ps[i];
                if (i == 0)
                {
                    hp = p;
                    continue;
                }
                if (p == hp) continue;

                // hp->p
                var v = p - hp;
                var dn = v.normalized;
                // For inner points the join direction is the normalized sum of the incoming and
                // outgoing directions, so neighbouring quads share an edge. Example: incoming
                // (1,0) and outgoing (0,1) give (0.707,0.707).
                if (i != ps.Count - 1)
                {
                    // p->pN
                    v = ps[i + 1] - p;
                    var after = v.normalized;
                    v = dn + after;
                    dn = v.normalized;
                }

                // Rotating (x,y) to (-y,x) gives the perpendicular, which is then scaled to the
                // half-width.
                dn = new Vector3(-dn.y, dn.x, 0) * _thickness;
                // The first segment has no previous join, so its start uses the same offset as its
                // end.
                if (!first)
                {
                    prevOff = dn;
                    first = true;
                }

                var s = (Vector2) hp;
                var e = (Vector2) p;
                var canDraw = shape switch
                {
                    ImageShape.Rect => AddjustRectSegment(rect, ref s, ref e),
                    ImageShape.Round => AddjustRoundSegment(center, r, ref s, ref e),
                    _ => true
                };
                // A segment that is clipped away entirely still moves prevOff and hp forward
                // below, so the next segment starts from the right point.
                if (canDraw)
                {
                    verts[0] = new Vector3(s.x, s.y) - prevOff;
                    verts[1] = new Vector3(s.x, s.y) + prevOff;
                    verts[2] = new Vector3(e.x, e.y) + dn;
                    verts[3] = new Vector3(e.x, e.y) - dn;
                    for (var j = 0; j < 4; ++j)
                    {
                        var vert = vplaces[j];
                        vert.position = verts[j];
                        vert.uv0 = uv[j];
                        vert.color = color;
                        vplaces[j] = vert;
                    }

                    toFill.AddUIVertexQuad(vplaces);
                }

                prevOff = dn;
                hp = p;
            }
        }

        /// <summary>
        /// Trims segment a-b to the circle. Returns false when it lies fully outside; bit 1 of
        /// the intersection result replaces a, bit 2 replaces b.
        /// </summary>
        private static bool AddjustRoundSegment(Vector2 center, float r, ref Vector2 a, ref Vector2 b)
        {
            var v = a - center;
            var sqrA = v.sqrMagnitude;
            v = b - center;
            var sqrB = v.sqrMagnitude;
            // 如果都在圆的里面，那不用校正
            if (sqrA <= r.Sqr() && sqrB <= r.Sqr()) return true;
            // A zero result means the segment misses the circle entirely, so nothing is drawn.
            var hits = LineMath2F.SegmentCircleIntersect(a, b, center, r, out var p1, out var p2);
            if (hits == 0) return false;
            if ((hits & 1) != 0) a = p1;
            if ((hits & 2) != 0) b = p2;
            return true;
        }

        /// <summary>
        /// Trims segment a-b to the rect, replacing each outside end by the edge crossing nearest
        /// it. Returns false if no edge is crossed, for example when both ends lie outside on one side.
        /// </summary>
        private static bool AddjustRectSegment(Rect rect, ref Vector2 a, ref Vector2 b)
        {
            var ia = rect.Contains(a);
            var ib = rect.Contains(b);
            // 如果两点都在内部，那么不用校正
            if (ia && ib) return true;
            // The edges are tested in a fixed order: x edge, yMax edge, xMax edge, then y edge.
            // The first crossing found goes into res.
            if (LineMath2F.SegmentsIntersect(a, b, new Vector2(rect.x, rect.y), new Vector2(rect.x, rect.yMax),
                    out var res) ||
                LineMath2F.SegmentsIntersect(a, b, new Vector2(rect.x, rect.yMax), new Vector2(rect.xMax, rect.yMax),
                    out res) ||
                LineMath2F.SegmentsIntersect(a, b, new Vector2(rect.xMax, rect.yMax), new Vector2(rect.xMax, rect.y),
                    out res) ||
                LineMath2F.SegmentsIntersect(a, b, new Vector2(rect.xMax, rect.y), new Vector2(rect.x, rect.y), out res))
            {
                if (ia)
                    b = res;
                else if (ib)
                    a = res;
                else
                {
                    // Both ends lie outside, so the segment enters and leaves: each end takes the
                    // crossing nearest to it.
                    var s = a;
                    var e = b;
                    // Both ends are seeded with the first crossing so that Nearer can swap in
                    // closer crossings from the other edges.
                    a = b = res;
                    Nearer(s, e, new Vector2(rect.x, rect.y), new Vector2(rect.x, rect.yMax), ref a, ref b);
                    Nearer(s, e, new Vector2(rect.x, rect.yMax), new Vector2(rect.xMax, rect.yMax), ref a, ref b);
                    Nearer(s, e, new Vector2(rect.xMax, rect.yMax), new Vector2(rect.xMax, rect.y), ref a, ref b);
                    Nearer(s, e, new Vector2(rect.xMax, rect.y), new Vector2(rect.x, rect.y), ref a, ref b);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Where s-e crosses edge c-d, the crossing replaces a when it lies nearer s, and b when
        /// it lies nearer e.
        /// </summary>
        private static void Nearer(Vector2 s, Vector2 e, Vector2 c, Vector2 d, ref Vector2 a, ref Vector2 b)
        {
            if (!LineMath2F.SegmentsIntersect(s, e, c, d, out var p)) return;
            if ((p - s).sqrMagnitude < (a - s).sqrMagnitude) a = p;
            if ((p - e).sqrMagnitude < (b - e).sqrMagnitude) b = p;
        }

        public void CalculateLayoutInputHorizontal()
        {
        }

        public void CalculateLayoutInputVertical()
        {
        }

        /// <summary>
        /// Without a sprite any alpha texture is cleared. With one, an alpha texture is set only
        /// when the sprite has a separate alpha texture.
        /// </summary>
        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();
            if (!sprite)
            {
                canvasRenderer.SetAlphaTexture(null);
                return;
            }

            var tex = sprite.associatedAlphaSplitTexture;
            if (tex) canvasRenderer.SetAlphaTexture(tex);
        }
    }
}
