/*
 * Draws the followed target's current navigation path on the map as a row of sprite dots, hiding
 * the dots already passed. Each Tick peeks the host task's paths. When the array reference
 * changes, it gathers all waypoints and samples them every step world units. Each sample is
 * converted to map coordinates and shifted by the pivot. find_pass_point moves a start index
 * forward along the dots, and OnPopulateMesh emits one quad per dot from that index onward.
 */
using System.Collections.Generic;
using game.ai.machine;
using game.physic;
using pure.physic;
using pure.ticker;
using pure.ui;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.utils.tween.calc;
using UnityEngine;
using UnityEngine.UI;
using game.manager;

namespace game.ui
{
    public class MapMovePath_Dll : MaskableGraphic, IMapControl, ITicker
    {
        public Vector2 offset { get; set; }
        public float cameraRotate { get; set; }

        public override Material material
        {
            get
            {
                // An explicitly set material wins. Otherwise a sprite with an alpha-split texture
                // uses the ETC1 default material, and anything else uses the default.
                if (m_Material)
                    return m_Material;
                if (sprite && sprite.associatedAlphaSplitTexture != null)
                    return Image.defaultETC1GraphicMaterial;
                return defaultMaterial;
            }
            set { base.material = value; }
        }


        public override Texture mainTexture
        {
            get { return sprite == null ? s_WhiteTexture : sprite.texture; }
        }

        private readonly PathInterpolator _interpolator = new PathInterpolator();
        private NavCppPath[] _paths;
        public Sprite sprite;
        public float dotSize;
        public float step = 1f;
        public MapControl_Dll control;
        private Vector2[] _vertics;
        private int _index;

        public void OnSceneChange()
        {
        }

        private static NavCppPath[] fetch_path()
        {
            var task = HostTaskManager.Peek();
            return task?.paths;
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();
            // Without a sprite, any alpha texture left on the canvas renderer is cleared.
            if (!sprite)
            {
                canvasRenderer.SetAlphaTexture(null);
                return;
            }

            var texture = sprite.associatedAlphaSplitTexture;
            if (texture)
                canvasRenderer.SetAlphaTexture(texture);
        }

        private void make_graphic_node(IList<Vector3> pos)
        {
            _interpolator.waypoints = pos;
            // Dot count is total distance divided by step, truncated. Example: 10.5 with step 1
            // gives 10 dots at fractions 0, 0.1 … 0.9, so the path's end point itself is not
            // sampled. A path shorter than step yields no dots.
            int qst = (int) (_interpolator.totalDistance / step);
            _vertics = new Vector2[qst];
            // A new path starts with no dots passed.
            _index = 0;
            var pivot = rectTransform.pivot;
            var self = rectTransform.rect;
            // Each map point is shifted by pivot × rect size. For example, pivot (0.5, 0.5) with
            // size (200, 100) adds (100, 50). find_pass_point applies the same shift to the
            // target, so both work in one space.
            var roff = pivot * self.size;
            for (int i = 0; i < qst; i++)
            {
                var vx = _interpolator.Interpolate(i / (float) qst);
                control.TryWorld2Map(vx, out var v);
                _vertics[i] = v + roff;
            }

            SetVerticesDirty();
        }

        private void make()
        {
            // No current path clears the dots and redraws an empty mesh.
            if (_paths == null)
            {
                _vertics = null;
                SetVerticesDirty();
                return;
            }

            using (var vox = new RecycleListVO<Vector3>())
            {
                var list = vox.list;
                // Waypoints from every path are appended in order, so several paths are sampled as
                // one continuous polyline.
                foreach (var pat in _paths)
                {
                    pat.GetWaypoint(vox.list);
                }

                make_graphic_node(list.ToArray());
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            make();
        }

        public void Tick(double now)
        {
            var p = fetch_path();
            // Comparison is by reference: the dots rebuild only when a different array is
            // returned. Changes inside the same array are not seen here.
            if (p != _paths)
            {
                _paths = p;
                make();
            }

            if (_vertics != null)
            {
                var index = find_pass_point();
                // The mesh is rebuilt only when the passed index moves.
                if (index != _index)
                {
                    _index = index;
                    SetVerticesDirty();
                }
            }
        }

        private int find_pass_point()
        {
            var host = SceneCenter.followTarget;
            // With no followed target, or one that cannot be placed on the map, the current index
            // is kept.
            if (host == null) return _index;
            if (!control.TryWorld2Map(host.position, out var v))
                return _index;
            var pivot = rectTransform.pivot;
            var self = rectTransform.rect;
            var roff = pivot * self.size;
            v += roff;
            // A negative dot product means the target lies between dots a and b, so b becomes the
            // new start. Example: a = (0, 0), b = (10, 0), v = (4, 1) gives (-4, -1)·(6, -1) =
            // -23, so the method returns i + 1. The search starts at _index and returns the first
            // such pair, so the index only moves forward.
            for (int i = _index; i < _vertics.Length - 1; i++)
            {
                var a = _vertics[i];
                var b = _vertics[i + 1];
                var dot = VectorMath.Dot(a - v, b - v);
                if (dot < 0)
                {
                    return i + 1;
                }
            }

            return _index;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (sprite && _vertics != null)
            {
                // Dots before _index are left out, which is what hides the passed part of the
                // path.
                for (int i = _index; i < _vertics.Length; i++)
                {
                    add_quad(_vertics[i], vh);
                }
            }
        }

        private void add_quad(Vector2 v, VertexHelper toFill)
        {
            // A zero-size rect at the dot's position is grown by dotSize with RectMath2F.Extend to
            // form the quad.
            var rex = RectMath2F.Extend(new Rect(v.x, v.y, 0, 0), dotSize, dotSize);
            var uvs = UnityEngine.Sprites.DataUtility.GetOuterUV(sprite);
            // The outer UV (xMin, yMin, xMax, yMax) becomes a Rect. TransferUV maps each corner's
            // place within the quad into that UV rect.
            var t = new Rect(uvs.x, uvs.y, uvs.z - uvs.x, uvs.w - uvs.y);
            v = rex.position;
            // These VectorMath buffers are refilled in place for every quad and passed straight to
            // AddUIVertexQuad.
            var verts = VectorMath.verts;
            var vertex = VectorMath.vertex;
            // Corners go bottom-left, top-left, top-right, bottom-right, in order around the quad.
            verts[0] = new Vector3(rex.x, rex.y);
            verts[1] = new Vector3(rex.x, rex.yMax);
            verts[2] = new Vector3(rex.xMax, rex.yMax);
            verts[3] = new Vector3(rex.xMax, rex.y);
            for (int x = 0; x < 4; x++)
            {
                var vx = verts[x];
                vertex[x].position = vx;
                vertex[x].uv0 = GraphicTools.TransferUV(vx, rex, t);
                vertex[x].color = color;
            }

            toFill.AddUIVertexQuad(vertex);
        }
    }
}
