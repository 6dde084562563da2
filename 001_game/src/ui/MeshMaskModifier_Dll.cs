/*
 * Reshapes an Image's mesh into the overlap of a parent IMeshMask's polygon with this element's
 * own rect, then maps sprite UVs onto the result. OnEnable caches the mask, rect transform and
 * image, and registers with a SimpleTicker_Dll found among the parents. Each Tick compares the
 * local transform with the last one seen; on any change it sets _isDirty and marks the Image's
 * vertices dirty. The graphic rebuild that follows calls ModifyMesh, which replaces the mesh with
 * the stream from UpdateMesh. UpdateMesh recomputes the clipped polygon, its triangles and its UVs
 * only while _isDirty is set, and otherwise the cached lists are reused.
 */
namespace game.ui
{
    public abstract class MeshMaskModifier_Dll : UnityEngine.EventSystems.UIBehaviour, UnityEngine.UI.IMeshModifier, pure.ticker.ITicker
    {
        private pure.ui.IMeshMask _mask;
        private UnityEngine.RectTransform _rectTransform;
        private UnityEngine.UI.Image _image;
        /// <summary>
        /// Local position, rotation and scale seen on the last Tick; Tick compares against them to
        /// detect movement.
        /// </summary>
        private UnityEngine.Vector3 _localPosition;
        private UnityEngine.Quaternion _localRotate;
        private UnityEngine.Vector3 _localScale;
        private pure.scene.SimpleTicker_Dll _ticker;
        /// <summary>
        /// Vertex and index lists built by UpdateMesh and re-emitted by ModifyMesh while _isDirty
        /// stays false, so a rebuild not caused by movement or enabling repeats the previous shape.
        /// </summary>
        private System.Collections.Generic.List<UnityEngine.UIVertex> _uvVertices = new System.Collections.Generic.List<UnityEngine.UIVertex>();
        private System.Collections.Generic.List<int> _triangles = new System.Collections.Generic.List<int>();
        private bool _isDirty = true;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._mask == null)
                this._mask = base.GetComponentInParent<pure.ui.IMeshMask>();
            if (this._rectTransform == null)
                this._rectTransform = this.GetComponent<UnityEngine.RectTransform>();
            if (this._image == null)
                this._image = this.GetComponent<UnityEngine.UI.Image>();
            this._isDirty = true;
            // The ticker is looked up on every enable and removed from in OnDisable, so ticking
            // follows the enabled state.
            this._ticker = this.GetComponentInParent<pure.scene.SimpleTicker_Dll>();
            if (this._ticker) this._ticker.Add(this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (this._ticker) this._ticker.Remove(this);
        }

        public void ModifyMesh(UnityEngine.Mesh mesh)
        {
            // Wraps the mesh in a VertexHelper and runs the VertexHelper overload on it.
            using (UnityEngine.UI.VertexHelper vertexHelper = new UnityEngine.UI.VertexHelper(mesh))
                this.ModifyMesh(vertexHelper);
        }

        public void Tick(double now)
        {
            if (!this.isActiveAndEnabled || this._image == null) return;
            UnityEngine.Vector3 localPosition = this.transform.localPosition;
            UnityEngine.Quaternion localRotation = this.transform.localRotation;
            UnityEngine.Vector3 localScale = this.transform.localScale;
            if (localPosition == this._localPosition && localRotation == this._localRotate && localScale == this._localScale) return;
            this._localPosition = localPosition;
            this._localRotate = localRotation;
            this._localScale = localScale;
            this._isDirty = true;
            // Marking the Image's vertices dirty makes the graphic call ModifyMesh again, now with
            // _isDirty set.
            this._image.SetVerticesDirty();
        }

        public void ModifyMesh(UnityEngine.UI.VertexHelper vh)
        {
            // Without a mask the Image's own mesh is left as built; otherwise it is replaced
            // wholly by the cached stream.
            if (this._mask == null) return;
            vh.Clear();
            this.UpdateMesh();
            vh.AddUIVertexStream(this._uvVertices, this._triangles);
        }

        private void UpdateMesh()
        {
            if (!this._isDirty) return;
            if (this._image == null) return;
            this._isDirty = false;
            this._uvVertices.Clear();
            this._triangles.Clear();
            using (pure.utils.memory.RecycleListVO<UnityEngine.Vector2> to1 = new pure.utils.memory.RecycleListVO<UnityEngine.Vector2>())
            using (pure.utils.memory.RecycleListVO<UnityEngine.Vector2> to2 = new pure.utils.memory.RecycleListVO<UnityEngine.Vector2>())
            using (pure.utils.memory.RecycleListVO<UnityEngine.Vector2> to3 = new pure.utils.memory.RecycleListVO<UnityEngine.Vector2>())
            using (pure.utils.memory.RecycleListVO<UnityEngine.Vector3> to4 = new pure.utils.memory.RecycleListVO<UnityEngine.Vector3>())
            {
                var vertics = to4.list;
                this._mask.GetVertics(vertics);
                // Both lists were already cleared, so a mask with no vertices leaves an empty mesh
                // until the next dirty rebuild.
                if (vertics.Count == 0) return;
                var rectPointList = to3.list;
                var input1 = to1.list;
                var output2 = to2.list;
                UnityEngine.Rect rect = this._rectTransform.rect;
                // The corners of this element's rect in its local space, from bottom-left round to
                // bottom-right, form the clip polygon.
                rectPointList.Add(new UnityEngine.Vector2(rect.xMin, rect.yMin));
                rectPointList.Add(new UnityEngine.Vector2(rect.xMin, rect.yMax));
                rectPointList.Add(new UnityEngine.Vector2(rect.xMax, rect.yMax));
                rectPointList.Add(new UnityEngine.Vector2(rect.xMax, rect.yMin));
                for (int index = 0; index < vertics.Count; ++index)
                {
                    var pt = vertics[index];
                    // Maps each mask vertex from the mask's local space through world space into
                    // this transform's local space, so both polygons share one frame.
                    pt = this.transform.InverseTransformPoint(this._mask.transform.TransformPoint(pt));
                    input1.Add(new UnityEngine.Vector2(pt.x, pt.y));
                }
                var outputList = input1;
                if (pure.utils.polygen.PolygenUtils.Overlap(input1, rectPointList, output2))
                {
                    // A closing vertex equal to the first one is dropped before triangulating.
                    if (output2[0] == output2[output2.Count - 1]) output2.RemoveAt(output2.Count - 1);
                    var triangler = new pure.utils.polygen.MeshTrianglator(output2);
                    triangler.Triangulate(this._triangles);
                    outputList = output2;
                }
                else
                {
                    this._triangles.Clear();
                    outputList.Clear();
                }
                if (this._triangles.Count > 0 && outputList.Count > 0)
                {
                    UnityEngine.Vector2 pivot = this._rectTransform.pivot;
                    float newW = rect.width;
                    float newH = rect.height;
                    // With no override sprite the inner UV is zero, so every vertex gets uv (0,0).
                    UnityEngine.Vector4 innerUv = this._image.overrideSprite != null ? UnityEngine.Sprites.DataUtility.GetInnerUV(this._image.overrideSprite) : UnityEngine.Vector4.zero;
                    float width1 = innerUv.z - innerUv.x;
                    float height1 = innerUv.w - innerUv.y;
                    float xs = width1 / newW;
                    float ys = height1 / newH;
                    float x = innerUv.x + width1 * pivot.x;
                    float y = innerUv.y + height1 * pivot.y;
                    for (int index = 0; index < outputList.Count; ++index)
                    {
                        UnityEngine.UIVertex uiVertex = new UnityEngine.UIVertex()
                        {
                            color = (UnityEngine.Color32)this._image.color,
                            position = (UnityEngine.Vector3)outputList[index]
                        };
                        // Maps a local position into the sprite's inner UV rect, measured from the
                        // pivot. Example: width 100, pivot x 0.5 and inner UV x from 0 to 1 give
                        // xs 0.01 and x 0.5, so position -50 maps to 0 and 50 to 1.
                        uiVertex.uv0 = new UnityEngine.Vector2(uiVertex.position.x * xs + x, uiVertex.position.y * ys + y);
                        this._uvVertices.Add(uiVertex);
                    }
                }
            }
        }
    }
}
