/*
 * Streams terrain blocks in and out around the main camera. Start gives each block its parent and
 * index and puts all blocks into an octree over their combined boxes. Each Update rebuilds the
 * camera frustum, shows blocks that enter it, hides blocks that have left it by more than extents,
 * and advances the load coroutine of each block still being rendered. A block loads its prefab at
 * most once and after that only switches the instance's active state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using game.manager;
using pure.assetdb;
using pure.database;
using pure.physic;
using pure.refactor;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace game.mono.terrain {
    public abstract class TerrainPrefabList_Dll : MonoBehaviour {
        [Serializable]
        public class Block : IBoundsVo {
            public AssetPtr prefab;
            public Bounds   box;
            public Bounds   area;
            public Vector2Int position;
            [NonSerialized] internal Transform parent;
            [NonSerialized] GameObject _go;
            [NonSerialized] bool _visible;
            [NonSerialized] bool _loaded;
            [NonSerialized] IEnumerator _process;

            [NonSerialized] int _id;

            Bounds IBoundsVo.aabb => box;

            OctiveTree IBoundsVo.octive { get; set; }

            /// <summary>
            /// Advances the loader one step per frame through MoveNext, then creates the instance
            /// under parent and applies the current _visible, which may have changed while loading.
            /// </summary>
            IEnumerator load() {
                var loader = new PrefabLoader();
                var e = loader.Load(prefab, AssetLife.Application);
                while (e.MoveNext()) {
                    yield return null;
                }
                
                var p = loader.prefab;
                if (p) {
                    _go = Instantiate(p);
                    _go.transform.SetParent(parent, true);
                    GameObjectUtils.SetActive(_go, _visible);
                }
                else {
                    GlobalLogger.Error( $"{parent.gameObject.scene.name} block {position}, {area} load fail");
                }

                _loaded  = true;
            }

            public override string ToString() {
                return $"Block[{_id}] area:{area}, box:{box}";
            }

            /// <summary>
            /// Must run before loading, since load parents the instance and logs through parent.
            /// </summary>
            internal void Enter(Transform p, int id) {
                parent = p;
                _id    = id;
            } 
            
            internal void Exit() {
                if (_go) {
                    DestroyImmediate(_go);
                }

                _go = null;
            }

            /// <summary>
            /// _loaded is set here, so a block loads only once even if its load fails.
            /// </summary>
            void start_load() {
                if (!_loaded) {
                    _loaded  = true;
                    _process = load();
                }
            }

            internal void SetVisible(bool val) {
                if (_visible != val) {
                    _visible = val;
                    if (val) {
                        start_load();
                    }

                    if (_go) {
                        GameObjectUtils.SetActive(_go, val);
                    }
                }
            }

            /// <summary>
            /// Called only for blocks in the rendering set, so a load pauses while its block is
            /// hidden and resumes when the block becomes visible again.
            /// </summary>
            internal void MoveNext() {
                if (_process != null && !_process.MoveNext()) {
                    _process = null;
                }
            }
        }

        /// <summary>
        /// extents is the extra margin used when deciding to hide a block, and farClipPlane is the
        /// culling distance before ratio scaling.
        /// </summary>
        public float extents = 1;
        public float farClipPlane = 10;

        public Block[]     blocks = new Block[0];

        /// <summary>
        /// _rendering holds the visible blocks, _candidate this frame's octree hits, and _removing
        /// the blocks to hide once _rendering has been walked.
        /// </summary>
        readonly UnorderedSet<Block> _rendering = new UnorderedSet<Block>();
        readonly UnorderedSet<Block> _candidate = new UnorderedSet<Block>();
        readonly UnorderedSet<Block> _removing = new UnorderedSet<Block>();
        
        Plane[]   _planes        = new Plane[6];

        OctiveTree _octive;

        Matrix4x4 _perspective;

        protected void Start() {
            var p = transform;
            var box = new Bounds();
            for (int i = 0; i < blocks.Length; ++i) {
                var f = blocks[i];
                f.Enter(p, i);
                if (i == 0) {
                    box = f.box;
                }
                else {
                    box.Encapsulate(f.box);
                }
            }
            box.Expand(.1f);
            
            _octive = new OctiveTree(box, 6, true);
            for (int i = 0; i < blocks.Length; ++i) {
                var f = blocks[i];
                _octive.Add(f);
            }
        }

        protected void OnDestroy() {
            foreach (var block in blocks) {
                block.Exit();
            }
        }

        void culling() {
            var c = SceneCenter.mainCamera;
            if (!c) {
                return;
            }

            var matrix = c.projectionMatrix;
            var ratio = SceneCenter.cameraDistanceRatio;
            // The ratio is held to 1..5: with farClipPlane 10 and ratio 3, far is 30, and a camera
            // that reaches 100 has its projection cut to 30 for culling only.
            ratio = Mathf.Max(1, Mathf.Min(ratio, 5));
            var far    = farClipPlane * ratio;
            if (c.farClipPlane > far) {
                pure.utils.mathTools.Perspective_LH.SetNearFar(ref matrix, c.nearClipPlane, far);
            }
            
            matrix *= c.worldToCameraMatrix;
            // If the view-projection matrix has not changed, the visible set cannot change, so the
            // rest is skipped.
            if (matrix == _perspective) {
                return;
            }
            

            _perspective = matrix;
            GeometryUtility.CalculateFrustumPlanes(_perspective, _planes);
            _candidate.Clear();
            _octive.TestPlanesAABB(_planes, _candidate);
            foreach (var c1 in _candidate) {
                if (!_rendering.Contains(c1)) {
                    _rendering.Add(c1);
                    c1.SetVisible(true);
                }
            }

            _removing.Clear();
            // A block hides only once its box, enlarged by extents, is fully outside the frustum,
            // which gives a margin beyond the octree test.
            foreach (var c1 in _rendering) {
                if (!_candidate.Contains(c1)) {
                    var box = c1.box;
                    box.Expand(extents);
                    if (!GeometryUtility.TestPlanesAABB(_planes, box)) {
                        c1.SetVisible(false);
                        _removing.Add(c1);
                    }
                }
            }
            // Removal happens after the loop rather than while _rendering is being enumerated.
            foreach (var r in _removing) {
                _rendering.Remove(r);
            }
        }

        protected void Update() {
            if (blocks == null) {
                return;
            }
            culling();

            foreach (var r in _rendering) {
                r.MoveNext();
            }
        }
    }
}
