/*
 * Batches the meshes of many SceneGraphic components into the single mesh of one SceneCanvas_Dll,
 * drawn by that object's MeshRenderer with one shared material. A SceneGraphic finds the nearest
 * SceneCanvas_Dll among its parents the first time its canvas property is read, and registers
 * itself there. It then marks the canvas dirty whenever it is enabled, animated or validated. In
 * Update the canvas also becomes dirty when its own transform or a registered graphic's transform
 * has changed. A dirty canvas refills a shared SceneVertexHelper from every live graphic that uses
 * the chosen main texture, then copies the result into the mesh.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Sprites;
using pure.utils.memory;
using pure.utils.debug;

namespace pure.ui {
    public class ReferenceNull
    {
        public ReferenceNull()
        {
        }
    }

    /// <summary>
    /// Keeps one pooled Element per registered graphic. Graphics that go away are only nulled first
    /// and swept out later, so the list is never shortened while a rebuild is walking it.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public abstract class SceneCanvas_Dll : MonoBehaviour {
        /// <summary>
        /// The release hook clears the graphic reference, so a pooled Element does not keep a
        /// destroyed component or its transform alive.
        /// </summary>
        static readonly ObjectPool<Element> s_pool = new ObjectPool<Element>(null, (o) => {
            o.graphics = null;
        });

        class Element {
            Transform _transform;
            SceneGraphic _graphic;

            // 通过图形进行修改
            internal SceneGraphic graphics { 
                get => _graphic; 
                // The transform is cached together with the graphic so that hasChange can poll it
                // without looking it up again.
                set {
                    _graphic = value;
                    _transform = value ? value.transform : null;
                } 
            }

            // 当前层级是否改变（层级改变相当于所属物体发生了改变）
            public bool hasChange {
                // Reading this property resets Transform.hasChanged, so each move is reported only
                // once. Because Update stops at the first changed element, the other elements keep
                // their flags until a later frame.
                get {
                    if (_transform && _transform.hasChanged) {
                        _transform.hasChanged = false;
                        return true;
                    }
                    return false;
                }
            }
        }

        [System.NonSerialized]
        MeshRenderer _renderer;
        [System.NonSerialized]
        MeshFilter _meshFilter;
        [System.NonSerialized]
        Material _material;

        [System.NonSerialized]
        Mesh _mesh;
        SceneVertexHelper _helper = new SceneVertexHelper();
        List<Element> _graphics = new List<Element>();

        Transform _transform;
        /// <summary>
        /// Set only while RebuildRenderData runs. It makes ClearUnused wait, because removing
        /// entries then would shift the indices of the loop in progress.
        /// </summary>
        bool _building;
        bool _dirty;

        /// <summary>
        /// The material, renderer binding and mesh are created only once. Their checks stop a
        /// disable and re-enable from making duplicates, and OnDestroy later frees them.
        /// </summary>
        protected void OnEnable() {
            _transform = transform;
            if (!_material) {
                _material = new Material(Shader.Find("Pure/Hud/Image")) {
                    name = "Scene Canvas Material"
                };
                _material.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Back);
            }
            if (!_renderer) {
                _renderer = GetComponent<MeshRenderer>();
                _renderer.sharedMaterial = _material;
            }
            if (!_meshFilter) {
                _meshFilter = GetComponent<MeshFilter>();
                _mesh = new Mesh {
                    name = "Scene Canvas Mesh"
                };
                _meshFilter.sharedMesh = _mesh;
            }
        }

        public void SetMeshDirty() {
            _dirty = true;
        }

        /// <summary>
        /// A graphic that is already registered is ignored, so it is drawn once, however often
        /// canvas is read.
        /// </summary>
        public void RegisterGraphics(SceneGraphic graphic) {
            var len = _graphics.Count;
            for (int i = 0; i < len; i++) {
                if (_graphics[i].graphics == graphic) {
                    return;
                }
            }
            var element = s_pool.Get();
            element.graphics = graphic;
            _graphics.Add(element);
            _dirty = true;
        }

        /// <summary>
        /// The matching entry is nulled first and then swept. During a rebuild the sweep is
        /// skipped, and RebuildRenderData runs it once the build has finished.
        /// </summary>
        public void UnRegisterGraphics(SceneGraphic graphic) {
            var len = _graphics.Count;
            for (int i = 0; i < len; i++) {
                var element = _graphics[i];
                if (element.graphics == graphic) {
                    element.graphics = null;
                    break;
                }
            }
            ClearUnused();
            _dirty = true;
        }

        void ClearUnused() {
            // See _building. The nulled entry stays in the list, and RebuildRenderData skips it
            // and clears it afterwards.
            if (_building) {
                return;
            }
            var len = _graphics.Count;
            for (int i = 0; i < len; i++) {
                var element = _graphics[i];
                if (!element.graphics) {
                    _graphics.RemoveAt(i);
                    // 释放到池中
                    s_pool.Release(element);
                    // After RemoveAt the next element moves into slot i, so both the index and the
                    // length step back before that slot is checked again.
                    i--;
                    len--;
                }
            }
        }

        /// <summary>
        /// The graphics' transforms are polled only when nothing else has already marked the canvas
        /// dirty.
        /// </summary>
        protected void Update() {
            if (!_dirty) {
                var len = _graphics.Count;
                for (int i = 0; i < len; i++) {
                    var info = _graphics[i];
                    if (info.hasChange) {
                        _dirty = true;
                        break;
                    }
                }
            }
            if (_transform.hasChanged) {
                _dirty = true;
                _transform.hasChanged = false;
            }

            if (_dirty) {
                RebuildRenderData();
            }
        }

        /// <summary>
        /// Only one texture pair can be bound, so the first live graphic picks it, and only
        /// graphics with the same mainTexture add geometry.
        /// </summary>
        void RebuildRenderData() {
            Texture2D main = null;
            Texture2D alpha = null;
            _helper.Clear();
            var needsDirty = false;
            _building = true;
            var len = _graphics.Count;
            for (int i = 0; i < len; ++i) {
                var info = _graphics[i].graphics;
                if (!info) {
                    needsDirty = true;
                    continue;
                }
                // 选择一个主纹理进行绘制
                if (main == null) {
                    main = info.mainTexture;
                    alpha = info.alphaTexture;
                }

                // With graphics A(tex1), B(tex2) and C(tex1), A picks tex1, so A and C are drawn
                // and B adds nothing this rebuild.
                if (info.mainTexture != main) {
                    continue;
                }

                // An exception in one graphic is logged and the others are still added, so a
                // single fault does not blank the whole mesh.
                try {
                    info.PopupMesh(_helper);
                } catch (System.Exception e) {
                    GlobalLogger.Error(e);
                }
            }
            _building = false;
            // The mesh is replaced even when no graphic contributed, so an empty list leaves an
            // empty mesh and null textures.
            _helper.AddToMesh(_mesh);
            _material.SetTexture("_MainTex", main);
            _material.SetTexture("_AlphaTex", alpha);
            if (needsDirty) {
                ClearUnused();
            }
            _dirty = false;
        }

        protected void OnDisable() {
        }

        /// <summary>
        /// The mesh and material were made in OnEnable and belong to this component, so they are
        /// destroyed with it.
        /// </summary>
        protected void OnDestroy() {
            if (_helper != null) {
                _helper.Dispose();
                _helper = null;
            }
            if (_mesh) {
                DestroyImmediate(_mesh);
            }
            if (_material) {
                DestroyImmediate(_material);
            }
        }
    }

    /// <summary>
    /// Provides the texture pair and the geometry that SceneCanvas_Dll batches. Subclasses write
    /// their vertices in PopupMesh.
    /// </summary>
    public abstract class SceneGraphic : MonoBehaviour {
        SceneCanvas_Dll _canvas;
        public abstract Texture2D mainTexture { get; }
        public abstract Texture2D alphaTexture { get; }
        /// <summary>
        /// Reading this property can register the graphic, so the first SetVertexDirty after
        /// enabling is also what attaches it to a canvas.
        /// </summary>
        public SceneCanvas_Dll canvas {
            get {
                if (!_canvas) {
                    _canvas = GetComponentInParent<SceneCanvas_Dll>();
                    if (_canvas) {
                        _canvas.RegisterGraphics(this);
                    }
                }
                return _canvas;
            }
        }

        protected virtual bool isActive {
            get {
                return isActiveAndEnabled && gameObject && gameObject.activeSelf;
            }
        }


        public abstract void PopupMesh(SceneVertexHelper toFill);

        protected virtual void OnEnable() {
            SetVertexDirty();
        }

        /// <summary>
        /// An inactive graphic or one with no parent canvas changes nothing. The check on isActive
        /// comes first, so an inactive graphic is not registered by reading canvas.
        /// </summary>
        protected void SetVertexDirty() {
            if (isActive && canvas) {
                canvas.SetMeshDirty();
            }
        }

        /// <summary>
        /// The cached canvas is dropped, so the next enable searches the parents again and can find
        /// a different canvas after reparenting.
        /// </summary>
        protected virtual void OnDisable() {
            if (_canvas) {
                _canvas.UnRegisterGraphics(this);
            }
            _canvas = null;
            StopAllCoroutines();
        }

        protected virtual void OnDestroy() {
        }

        protected virtual void OnDidApplyAnimationProperties() {
            SetVertexDirty();
        }

        protected void OnValidate() {
            SetVertexDirty();
        }
    }

    // 参照Unity里的的VertextHelper进行修改，取消了其中校验的参数，包括
    // 1. 顶点
    // 2. UV
    // 3. UV2
    // 4. 颜色
    // 5. 三角形数据

    public class SceneVertexHelper {
        // 保持常驻，跟随Canvas生命周期就行了
        private List<Vector3> _positions = ListPool<Vector3>.Get();
        /// <summary>
        /// The lists stay across rebuilds and are only cleared, and Dispose returns them to
        /// ListPool when the canvas is destroyed.
        /// </summary>
        private List<Vector2> _uv = ListPool<Vector2>.Get();
        private List<Vector2> _uv2 = ListPool<Vector2>.Get();
        private List<int> _indics = ListPool<int>.Get();
        private List<Color> _colors = ListPool<Color>.Get();

        public int numVertics => _positions.Count;
        public int numTriangle => _indics.Count / 3;

        public void AddPosition(IList<Vector3> posList) {
            _positions.AddRange(posList);
        }

        public void AddUVs(IList<Vector2> uvList) {
            _uv.AddRange(uvList);
        }

        public void AddUVs2(IList<Vector2> uv2List) {
            _uv2.AddRange(uv2List);
        }

        public void AddColors(IList<Color> colors) {
            _colors.AddRange(colors);
        }

        /// <summary>
        /// Indices go into one shared list without any offset, so a graphic must add numVertics,
        /// read before it adds its positions, to its own indices.
        /// </summary>
        public void AddTriangle(IList<int> indexList) {
            _indics.AddRange(indexList);
        }

        /// <summary>
        /// The mesh is cleared first, so the new vertex lists never have to match the old triangle
        /// data.
        /// </summary>
        public void AddToMesh(Mesh mesh) {
            mesh.Clear();
            mesh.SetVertices(_positions);
            mesh.SetUVs(0, _uv);
            mesh.SetUVs(1, _uv2);
            mesh.SetColors(_colors);
            mesh.SetTriangles(_indics, 0);
        }

        public void Clear() {
            _positions.Clear();
            _uv.Clear();
            _uv2.Clear();
            _uv.Clear();
            _indics.Clear();
            _colors.Clear();
        }

        /// <summary>
        /// After this the helper must not be used, which is why the canvas sets its reference to
        /// null.
        /// </summary>
        public void Dispose() {
            ListPool<Vector3>.Release(_positions);
            ListPool<Vector2>.Release(_uv2);
            ListPool<Vector2>.Release(_uv);
            ListPool<int>.Release(_indics);
        }
    }

}
