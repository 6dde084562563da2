/*
 * Scatters many plant meshes at random points inside an event area and bends them away from nearby
 * moving entities. On enable it chooses a visual object: edit mode builds a CPU version at once,
 * and play mode uses the GPU-instanced version when the system supports instancing, otherwise the
 * CPU version, which is built later. Each tick the visual object tests whether the widened area
 * bounds are on camera. When they become visible it starts an async build: a worker thread
 * generates the layout from the seed, and a coroutine finishes it on the main thread. It also
 * snapshots collider spheres from entities inside the area and hands them to a native force
 * routine on a worker thread. The CPU version bakes every plant into one world-space mesh and
 * writes the computed forces back into UV channel 2; the GPU version keeps per-plant arrays and
 * draws them with instancing in chunks.
 */
using pure.utils.memory;
using System;
using System.Collections;
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using game.mono.area;
using pure.database;
using game.mono.mono;
using game.physic;
using pure.physic;
using pure.ticker;
using pure.utils.material;
using pure.utils.mathTools;
using pure.utils.task;
using pure.utils.debug;
using Object = UnityEngine.Object;
using Random = System.Random;
using UnityEngine;
using UnityEngine.Rendering;
using Vector3 = UnityEngine.Vector3;

namespace game.mono.plant {
    /// <summary>
    /// MeshRenderer and MeshFilter are required because the CPU version draws through them, and
    /// ExecuteInEditMode makes OnEnable build a preview in the editor.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter)), ExecuteInEditMode]
    public abstract class PlantGroup_Dll : TickableMono {
        
        [SerializeField] MeshFilter _filter;
        [SerializeField] MeshRenderer _renderer;
        [SerializeField] Material _material;
        [SerializeField] EventArea_Dll _area;
        /// <summary>
        /// Candidate plant meshes: the CPU build picks one per plant by weight, while the GPU build
        /// only ever uses the first entry.
        /// </summary>
        [SerializeField] private Sample[] _samples = new Sample[0];
        /// <summary>
        /// Requested plant count; the CPU build lowers it so the combined mesh stays at or under
        /// 65500 vertices.
        /// </summary>
        [SerializeField, Range(10, 50000)] private int _count = 10;

        /// <summary>
        /// Passed unchanged to the native force routine as its force multiplier.
        /// </summary>
        [SerializeField, Range(1, 50)] private float _forceMultiple = 3;
        /// <summary>
        /// Multiplies every entity radius and every cylinder radius when the collider spheres are
        /// gathered.
        /// </summary>
        [SerializeField, Range(1, 50)] private float _rangeMultiple = 2;
        
        /// <summary>
        /// Passed unchanged to the native force routine alongside the force multiplier.
        /// </summary>
        [SerializeField, Range(0, 1)] private float _lerp = 0.2f;

        [SerializeField] private Color _color = Color.white;
        [SerializeField, Range(0, 10)] private float _emission = 1;
        
        
        /// <summary>
        /// Seeds System.Random in the builder, so the same seed reproduces the same layout each
        /// time the mesh is rebuilt; Rebuild replaces it.
        /// </summary>
        [SerializeField] int _randomSeed;
        /// <summary>
        /// Source of enter/exit events for entities; it is subscribed to only when collidable is
        /// set.
        /// </summary>
        [SerializeField] EventAreaInvoke_Dll _invoke;

        internal MeshFilter filter { get => _filter; set => _filter = value; }
        internal MeshRenderer meshRenderer { get => _renderer; set => _renderer = value; }
        internal Material material { get => _material; set => _material = value; }
        internal EventArea_Dll area { get => _area; set => _area = value; }
        internal Sample[] samples { get => _samples; set => _samples = value; }
        internal int count { get => _count; set => _count = value; }
        internal float forceMultiple { get => _forceMultiple; set => _forceMultiple = value; }
        internal float rangeMultiple { get => _rangeMultiple; set => _rangeMultiple = value; }
        internal float emission { get => _emission; set => _emission = value; }
        internal EventAreaInvoke_Dll invoke { get => _invoke; set => _invoke = value; }
        internal float lerp { get => _lerp; set => _lerp = value; }
        internal Color color { get => _color; set => _color = value; }


        /// <summary>
        /// Read only in OnEnable and OnDisable, so changing it while enabled takes effect at the
        /// next enable.
        /// </summary>
        public bool collidable;
        public bool gpuInstancing;

        /// <summary>
        /// XZ rectangle of the area widened by expend, or zero without an area; the visual objects
        /// test it against the camera each tick.
        /// </summary>
        private Rect _bounds;
        private IPlaneVO _vo;
        /// <summary>
        /// Entities currently inside the area, filled by the enter/exit listener and turned into
        /// collider spheres on each Idle tick.
        /// </summary>
        private List<IMovable> _collideList = new List<IMovable>();
        private bool _using_gpu;

        /// <summary>
        /// Margin passed to Extend on both axes, so plants near the area edge count as visible
        /// slightly before the area itself does.
        /// </summary>
        public float expend = 3;
        /// <summary>
        /// Time a hidden CPU mesh is kept before it is destroyed, compared against
        /// SystemTime.GetTime() differences.
        /// </summary>
        public float delayDestroy = 10;


        protected override void OnEnable() {
            if (!_filter) _filter = GetComponent<MeshFilter>();
            if (!_renderer) _renderer = GetComponent<MeshRenderer>();
            // The renderer stays off until a visual object decides how to draw: the CPU version
            // turns it on when visible, and the GPU version keeps it off.
            if (_renderer) _renderer.enabled = false;
            

            if (collidable && _invoke) {
                _invoke.AddListener(on_entity_in_out);
            }

            // Bounds must be computed before the visual object exists, because its first Tick
            // reads them.
            _bounds = _area ? _area.bounds.Extend(expend, expend) : Rect.zero;

            _using_gpu = check_gpuinstancing_capability();

            // OnEnable can run repeatedly, so the previous visual object is disposed first to
            // destroy its runtime material and mesh.
            release_vo();
            // Edit mode builds synchronously so the preview appears immediately; no visibility
            // test runs here.
            if (!Application.isPlaying) {
                _vo = new plant_cpu_vo(this).Build();
                if (_renderer) _renderer.enabled = true;
            }
            else {
                // In play mode no mesh is built here; the first Tick that sees the bounds on
                // camera starts the async build.
                _vo = _using_gpu ? (IPlaneVO) new plant_gpu_vo(this) : new plant_cpu_vo(this);
                AddToManager();
            }
        }

        private void release_vo() {
            if (_vo != null) {
                _vo.Dispose();
                _vo = null;
            }
        }

        /// <summary>
        /// Because of the isPlaying check, edit mode always uses the CPU version, even on hardware
        /// that supports instancing.
        /// </summary>
        private static bool check_gpuinstancing_capability() {
            if (!SystemInfo.supportsInstancing) return false;
            if (!Application.isPlaying) return false;
            return true;
        }


        /// <summary>
        /// Listener for the invoke component: an enter adds the entity to the collide list, and an
        /// exit removes it.
        /// </summary>
        private void on_entity_in_out(IMovable obj, bool enter) {
            if (enter) Insert(obj);
            else Remove(obj);
        }

        /// <summary>
        /// Duplicate enter events are ignored, so an entity never contributes its spheres twice.
        /// </summary>
        public void Insert(IMovable en) {
            if (!_collideList.Contains(en)) _collideList.Add(en);
        }

        public void Remove(IMovable en) {
            _collideList.Remove(en);
        }

        /// <summary>
        /// The now argument is not used; the visual object receives SystemTime.GetTime() instead,
        /// and nothing ticks without an area.
        /// </summary>
        public override void Tick(double now) {
            if (_area && _vo != null) _vo.Tick(SystemTime.GetTime());
        }


        /// <summary>
        /// Only the listener is removed here; the visual object lives on until the next OnEnable
        /// disposes it.
        /// </summary>
        protected override void OnDisable() {
            base.OnDisable();
            if (collidable && _invoke) {
                _invoke.RemoveListener(on_entity_in_out);
            }
        }

        public void SetMaterialDirty() {
        }

        /// <summary>
        /// The new seed is whole seconds since SystemTime.zero, so calls made in different seconds
        /// give different layouts. Only a CPU version is rebuilt immediately; a GPU version keeps
        /// the layout it already has.
        /// </summary>
        public void Rebuild() {
            _randomSeed = (int) (DateTime.Now - SystemTime.zero).TotalSeconds;
            if (_vo is plant_cpu_vo vo) vo.Build();
        }


        /// <summary>
        /// Idle lets the main thread snapshot colliders and start a worker; Caculate means a worker
        /// is running; CopyToMesh means CPU forces are ready to be written into the mesh on the
        /// main thread.
        /// </summary>
        private enum UpdateStatus {
            Idle,
            Caculate,
            CopyToMesh
        }

        /// <summary>
        /// Bakes every plant into one world-space mesh shown by the group's MeshFilter, keeping
        /// per-vertex forces in UV channel 2 for the native routine.
        /// </summary>
        private class plant_cpu_vo : IPlaneVO {
            private PlantGroup_Dll _group;
            private Mesh _mesh;
            private MeshFilter _filter;
            private PlantInstance[] _instances;
            private Renderer _renderer;
            private Material _material;
            private UpdateStatus _status;
            /// <summary>
            /// Copy of UV channel 2; the native routine updates it in place, and copy_to_mesh
            /// writes it back.
            /// </summary>
            private Vector4[] _cpp_force;
            private int _num_collider;

            private readonly string _name;
            private bool _meshBuilt;
            private readonly float _force_mul;
            private readonly float _range_mul;
            private readonly float _lerp;
            /// <summary>
            /// Last time the bounds were on camera, refreshed every visible tick and at the moment
            /// the group becomes hidden.
            /// </summary>
            private double _lastTimeInCamera;
            private bool _visible;
            private Coroutine _buildProcess;
            /// <summary>
            /// Starts true so that, with no entities, no worker is ever started; afterwards it
            /// holds bit 0 of the native result.
            /// </summary>
            private bool _all_zero = true;

            /// <summary>
            /// Filled on the main thread and copied on the worker, both under a lock on this list,
            /// so the worker never reads it while it is being refilled.
            /// </summary>
            private readonly List<Vector4> _share_collider = new List<Vector4>(10);
            /// <summary>
            /// Worker-side copy that grows only when too small; _num_collider counts its valid
            /// entries.
            /// </summary>
            private Vector4[] _safe_colliders = new Vector4[10];

            /// <summary>
            /// The group material is cloned, so colour and emission changes never alter the shared
            /// asset.
            /// </summary>
            internal plant_cpu_vo(PlantGroup_Dll g) {
                _group = g;
                _name = g.name;
                _filter = g._filter;
                _renderer = g._renderer;
                if (_renderer) {
                    _material = new Material(g._material) {name = "__PLANT_GROUP_RUNTIME__"};
                    _renderer.sharedMaterial = _material;
                }

                _material.SetColor(ShaderProperty.Color, g._color);
                _material.SetFloat(ShaderProperty.Emission, g._emission);

                _force_mul = g._forceMultiple;
                _range_mul = g._rangeMultiple;
                _lerp = g._lerp;
            }

            /// <summary>
            /// Destroys any previous mesh, adopts the new one and reads its UV2 into the force
            /// buffer, returning this so setup(instances) can be chained.
            /// </summary>
            internal plant_cpu_vo setup(Mesh mesh) {
                destory_asset();
                _mesh = mesh;
                
                using (RecycleListVO<Vector4> vo = default) {
                    var list = vo.list;
                    _mesh.GetUVs(2, list);
                    // ToArray copies the pooled list's contents before the using block hands the
                    // list back.
                    _cpp_force = list.ToArray();
                    if (_filter) _filter.sharedMesh = mesh;
                    return this;
                }
            }

            internal void setup(PlantInstance[] instances) {
                _instances = instances;
            }

            /// <summary>
            /// Only the hidden-to-visible transition starts a build, and only when there is no mesh
            /// and no build already running; the renderer follows the visible flag.
            /// </summary>
            void set_visible(bool val, double now) {
                if (val) _lastTimeInCamera = now;
                if (_visible == val) return;

                _visible = val;
                if (val) {
                    if (_buildProcess == null && !_mesh) _buildProcess = _group.StartCoroutine(build_process());
                }
                else {
                    _lastTimeInCamera = now;
                }

                if (_renderer) _renderer.enabled = val;
            }


            /// <summary>
            /// The mesh goes only when the group is hidden, has a mesh and no pending build. For
            /// example, with delayDestroy 10 and hidden at time 100, the mesh survives at 105 and
            /// is destroyed at 110. The next visible tick rebuilds it with the same seed and
            /// therefore the same layout.
            /// </summary>
            private void try_destroy_mesh_outside(double now) {
                if (!_visible && _mesh && _buildProcess == null) {
                    if (now - _lastTimeInCamera < _group.delayDestroy) return;
                    if (_filter) _filter.sharedMesh = null;
                    destory_asset();
                }
            }


            /// <summary>
            /// Visibility runs first, so a newly visible group starts its build in the same tick,
            /// before the destroy and collider steps.
            /// </summary>
            public void Tick(double now) {
                set_visible(Helper.detect_camera(_group._bounds), now);
                try_destroy_mesh_outside(now);
                update_collider();
            }

            void update_collider() {
                // Nothing happens until a mesh has been built at least once.
                if (!_meshBuilt && !_mesh) return;
                // With no entities and an all-zero native result there is nothing to move; after
                // the last entity leaves, updates continue until the native result reports bit 0.
                if (_group._collideList.Count == 0 && _all_zero) return;
                
                switch (_status) {
                    case UpdateStatus.Idle:
                        // The collider snapshot is taken on the main thread before the status
                        // changes, and then the worker is started.
                        Helper.set_collider(_group._collideList, _share_collider, _range_mul);
                        _status = UpdateStatus.Caculate;
                        ThreadSystem.Run(static_update_colldier);
                        break;
                    case UpdateStatus.CopyToMesh:
                        copy_to_mesh();
                        break;
                    case UpdateStatus.Caculate:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Runs on a worker thread started by update_collider, and ends by moving the status on
            /// for the main thread.
            /// </summary>
            private void static_update_colldier() {
                if (_safe_colliders == null) return;
                lock (_share_collider) {
                    _safe_colliders = Helper.copy_collection(_share_collider, _safe_colliders, out _num_collider);
                }

                // The native routine receives references to the first elements of the instance,
                // collider and force arrays together with their counts.
                var x = NavDll.plant_updateforce(ref _instances[0], _instances.Length, ref _safe_colliders[0],
                    _num_collider, ref _cpp_force[0],
                    _force_mul, _lerp);
                // A result of -1 is logged and treated as 0, which clears both flags and returns
                // the status to Idle.
                if (x == -1) {
                    GlobalLogger.Error(_name + " update error: cpp_plant_group lost");
                    x = 0;
                }

                // Bit 0 sets _all_zero and bit 1 asks for a copy: for example, 3 means all zero
                // but still copy, and 2 means copy and keep updating.
                _all_zero = (x & 1) != 0;
                var need_copy = (x & 2) != 0;
                _status = need_copy ? UpdateStatus.CopyToMesh : UpdateStatus.Idle;
            }

            private void copy_to_mesh() {
                // The status is reset first, so a new calculation can start next tick even if the
                // mesh has since been destroyed.
                _status = UpdateStatus.Idle;
                if (!_mesh) return;
                using (RecycleListVO<Vector4> vo = default) {
                    var list = vo.list;
                    list.AddRange(_cpp_force);
                    _mesh.SetUVs(2, list);
                }
            }


            /// <summary>
            /// The builder generates on a worker thread while the coroutine polls isDone each
            /// frame; setup then creates the Mesh on the main thread, and the using block returns
            /// the pooled lists afterwards.
            /// </summary>
            private IEnumerator build_process() {
                using var builder = new plant_builder(_group);
                builder.Start(true, false);
                while (!builder.isDone) yield return null;
                builder.setup(this);
                _meshBuilt = true;
                _buildProcess = null;
            }


            /// <summary>
            /// Synchronous build used in edit mode and by Rebuild; colour and emission are applied
            /// again so inspector changes appear after a rebuild.
            /// </summary>
            internal plant_cpu_vo Build() {
                using var builder = new plant_builder(_group);
                builder.Start(false, false);
                builder.setup(this);
                _meshBuilt = true;

                _material.SetColor(ShaderProperty.Color, _group._color);
                _material.SetFloat(ShaderProperty.Emission, _group._emission);
                return this;
            }

            /// <summary>
            /// Detaches the mesh from the filter before destroying it, then clears the reference so
            /// Unity null checks and the visibility logic see no mesh.
            /// </summary>
            private void destory_asset() {
                if (_filter) _filter.sharedMesh = null;
                if (_mesh) Object.DestroyImmediate(_mesh);
                _mesh = null;
            }


            /// <summary>
            /// The coroutine is stopped while _group is still set; the material is detached from
            /// the renderer before it is destroyed.
            /// </summary>
            public void Dispose() {
                if (_buildProcess is not null && _group) _group.StopCoroutine(_buildProcess);
                if (_renderer) _renderer.sharedMaterial = null;

                if (_material) Object.DestroyImmediate(_material);

                _buildProcess = null;
                destory_asset();
                _mesh = null;
                _group = null;
                _filter = null;
                _renderer = null;

                _visible = false;
                _material = null;
            }
        }

        /// <summary>
        /// Builds no combined mesh: each tick it draws the first sample's shared mesh with
        /// DrawMeshInstanced, passing per-plant data as shader property arrays.
        /// </summary>
        private class plant_gpu_vo : IPlaneVO {
            /// <summary>
            /// The arrays below are parallel and indexed by plant; _forces is updated in place by
            /// the native routine and read directly by the draw calls.
            /// </summary>
            Matrix4x4[] _matrics;
            Vector4[] _winds;
            Vector4[] _forces;
            Vector4[] _scales;
            Vector4[] _timeOffsets;

            private PlantGroup_Dll _group;
            private EventArea_Dll _area;
            private bool _visible;

            private Mesh _mesh;
            private UpdateStatus _status;
            private int _num_collider;
            private PlantInstance[] _instances;

            private readonly float _range_mul;
            private readonly float _force_mul;
            private readonly float _lerp;


            private Material _material;
            private MaterialPropertyBlock _properties;
            /// <summary>
            /// Property IDs are looked up once and shared by every instance of this class.
            /// </summary>
            private static readonly int TimeOffset = Shader.PropertyToID("_TimeOffset");
            private static readonly int Wind = Shader.PropertyToID("_Wind");
            private static readonly int Scale = Shader.PropertyToID("_Scale");
            private static readonly int Force = Shader.PropertyToID("_Force");
            /// <summary>
            /// Static scratch buffers shared by all GPU groups and used only by draw_batch; each
            /// holds one chunk of up to MAX_GPU_ARRAY entries.
            /// </summary>
            private static readonly Vector4[] propBuffer = new Vector4[plant_gpu_vo.MAX_GPU_ARRAY];
            private static readonly Matrix4x4[] matrixBuffer = new Matrix4x4[plant_gpu_vo.MAX_GPU_ARRAY];
            private const int MAX_GPU_ARRAY = 511;

            private Coroutine _buildProcess;
            private bool _all_zero = true;

            private readonly List<Vector4> _share_collider = new List<Vector4>(10);
            private Vector4[] _safe_colliders = new Vector4[10];


            /// <summary>
            /// Switches the clone to the instancing shader by name and disables the renderer and
            /// filter, because drawing goes through Graphics rather than the MeshRenderer.
            /// </summary>
            internal plant_gpu_vo(PlantGroup_Dll g) {
                _group = g;
                _area = g.area;
                _range_mul = g._rangeMultiple;
                _force_mul = g._forceMultiple;
                _lerp = g._lerp;

                _material = new Material(g._material) {
                    name = "__PLANT_GROUP_RUNTIME_GPU__",
                    enableInstancing = true,
                    shader = Shader.Find("Pure/VertLit/PlantGroupInstancing")
                };
                _material.SetColor(ShaderProperty.Color, g._color);
                _material.SetFloat(ShaderProperty.Emission, g._emission);
                
                if (g._renderer) {
                    g._renderer.sharedMaterial = _material;
                    g._renderer.enabled = false;
                }
                if (g._filter) g._filter.sharedMesh = null;

                _properties = new MaterialPropertyBlock();
            }

            /// <summary>
            /// The builder chains arrays, then instances, then the mesh; a non-null _mesh gates the
            /// collider and draw steps, so setting it last means the arrays are already in place.
            /// </summary>
            internal plant_gpu_vo setup(Matrix4x4[] matrics, Vector4[] winds, Vector4[] forces, Vector4[] scales,
                Vector4[] timeOffsets) {
                _matrics = matrics;
                _winds = winds;
                _forces = forces;
                _scales = scales;
                _timeOffsets = timeOffsets;
                return this;
            }

            internal plant_gpu_vo setup(PlantInstance[] list) {
                _instances = list;
                return this;
            }

            internal void setup(Mesh mesh) {
                _mesh = mesh;
            }

            /// <summary>
            /// Starts the async build on the hidden-to-visible transition; unlike the CPU version,
            /// the mesh is never released when the group goes off camera.
            /// </summary>
            void set_visible(bool val) {
                if (_visible != val) {
                    _visible = val;
                    if (val && _buildProcess == null && !_mesh)
                        _buildProcess = _group.StartCoroutine(build_process());
                }
            }

            public void Tick(double now) {
                if (!_area) return;
                set_visible(Helper.detect_camera(_group._bounds));
                update_collider();
                // DrawMeshInstanced draws for the current frame only, so it must be called on
                // every tick.
                draw_graphics();
            }

            void update_collider() {
                if (!_mesh) return;
                // The CopyToMesh state is never entered in this version, because forces land
                // directly in the array the draw calls read.
                if (_group._collideList.Count == 0 && _all_zero) return;
                switch (_status) {
                    case UpdateStatus.Idle:
                        Helper.set_collider(_group._collideList, _share_collider, _range_mul);
                        _status = UpdateStatus.Caculate;
                        ThreadSystem.Run(cpp_update_collider);
                        break;
                    case UpdateStatus.Caculate:
                    case UpdateStatus.CopyToMesh:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Runs on a worker thread; the three arrays are pinned so the native routine gets
            /// stable pointers for the whole call.
            /// </summary>
            unsafe void cpp_update_collider() {
                if (_safe_colliders == null || _instances == null || _instances.Length == 0 || _forces == null ||
                    _forces.Length == 0) return;

                lock (_share_collider) {
                    _safe_colliders = Helper.copy_collection(_share_collider, _safe_colliders, out _num_collider);
                }

                int r;
                fixed (PlantInstance* pins = _instances) {
                    fixed (Vector4* src = _safe_colliders) {
                        fixed (Vector4* dst = _forces) {
                            r = NavDll.plant_updateforce_gpuinstancing(pins, _instances.Length, src, _num_collider,
                                dst, _force_mul, _lerp);
                        }
                    }
                }

                // Only bit 0 is used here, since there is no mesh to copy into.
                _all_zero = (r & 1) != 0;
                _status = UpdateStatus.Idle;
            }

            /// <summary>
            /// Up to MAX_GPU_ARRAY plants are drawn in one call from the original arrays; larger
            /// groups are drawn in chunks, so 1200 plants become batches of 511, 511 and 178.
            /// </summary>
            private void draw_graphics() {
                if (!_visible || !_material || _matrics == null || _matrics.Length == 0 || !_mesh) return;

                var total = _matrics.Length;
                if (total <= plant_gpu_vo.MAX_GPU_ARRAY) {
                    draw_single_batch(total);
                    return;
                }
                
                for (var ptr = 0; ptr < total;) {
                    draw_batch(ref ptr, total);
                }
            }

            private void draw_single_batch(int count) {
                _properties.SetVectorArray(Scale, _scales);
                _properties.SetVectorArray(Wind, _winds);
                _properties.SetVectorArray(Force, _forces);
                _properties.SetVectorArray(TimeOffset, _timeOffsets);

                Graphics.DrawMeshInstanced(_mesh, 0, _material, _matrics, count, _properties, ShadowCastingMode.Off);
            }

            /// <summary>
            /// Copies the window starting at ptr into the static buffers and draws cnt instances.
            /// Entries past cnt still hold data from an earlier batch but are not drawn. ptr then
            /// moves forward by cnt.
            /// </summary>
            private void draw_batch(ref int ptr, int total) {
                var cnt = total - ptr;
                cnt = Mathf.Min(cnt, plant_gpu_vo.MAX_GPU_ARRAY);
                try {
                    Array.Copy(_scales, ptr, propBuffer, 0, cnt);
                    _properties.SetVectorArray(Scale, propBuffer);

                    Array.Copy(_winds, ptr, propBuffer, 0, cnt);
                    _properties.SetVectorArray(Wind, propBuffer);

                    Array.Copy(_forces, ptr, propBuffer, 0, cnt);
                    _properties.SetVectorArray(Force, propBuffer);

                    Array.Copy(_timeOffsets, ptr, propBuffer, 0, cnt);
                    _properties.SetVectorArray(TimeOffset, propBuffer);

                    Array.Copy(_matrics, ptr, matrixBuffer, 0, cnt);
                    Graphics.DrawMeshInstanced(_mesh, 0, _material, matrixBuffer, cnt, _properties,
                        ShadowCastingMode.Off);
                }
                finally {
                    ptr += cnt;
                }
            }

            /// <summary>
            /// Same build flow as the CPU version, but with instancing set, so only the per-plant
            /// arrays are generated.
            /// </summary>
            private IEnumerator build_process() {
                using var builder = new plant_builder(_group);
                builder.Start(true, true);
                while (!builder.isDone) yield return null;
                builder.setup(this);
                _buildProcess = null;
            }


            /// <summary>
            /// The mesh belongs to the sample prefab, so only the reference is dropped; the runtime
            /// material is destroyed.
            /// </summary>
            public void Dispose() {
                _group = null;
                _area = null;
                _mesh = null;
                if(_material) Object.DestroyImmediate(_material);
                _material = null;
            }
        }


        /// <summary>
        /// Generates a seeded plant layout, either baked CPU mesh data or per-instance GPU arrays,
        /// and hands it to a visual object through its setup methods.
        /// </summary>
        private class plant_builder : IDisposable {
            readonly EventArea_Dll _area;
            readonly Sample[] _samples;
            readonly Random _random;
            List<Vector3> _vertics;
            List<Vector4> _uv0;
            List<Vector4> _uv1;
            List<Vector4> _uv2;
            List<Vector4> _uv3;
            List<int> _indices;
            Matrix4x4[] _matrics;
            Vector4[] _winds;
            Vector4[] _forces;
            Vector4[] _scales;
            Vector4[] _timeOffsets;
            internal bool isDone { get; private set; }

            /// <summary>
            /// Group settings are captured here, so inspector edits do not affect a build that is
            /// already running.
            /// </summary>
            internal plant_builder(PlantGroup_Dll g) {
                _area = g._area;
                _samples = g._samples;
                _count = g._count;
                _random = new Random(g._randomSeed);
            }

            private PlantInstance[] _instances;
            private int _count;

            /// <summary>
            /// Mesh info is collected on the calling thread before any worker starts, because it
            /// reads Unity mesh data.
            /// </summary>
            internal void Start(bool asyncCall, bool instancing) {
                isDone = false;
                for (int i = 0; i < _samples.Length; i++) _samples[i].collect_meshinfo(instancing);

                // The largest sample's vertex count is used for the cap. With no samples, or an
                // empty first mesh, no plants are built.
                var vertiesCount = _samples.Length != 0 ? _samples[0].vertexCount : 0;
                if (vertiesCount == 0) _count = 0;
                var maxVertiesCount = vertiesCount;
                for (int i = 0; i < _samples.Length; i++) maxVertiesCount = Mathf.Max(maxVertiesCount, _samples[i].vertexCount);

                // Example: a largest sample of 24 vertices with a count of 5000 gives 120000
                // vertices, so the count becomes 65500 / 24, truncated to 2729.
                if (maxVertiesCount * _count > 65500 && !instancing) {
                    _count = (int) (65500f / maxVertiesCount);
                    Debug.LogWarning("cpu mode max count : " + _count);
                }

                _instances = new PlantInstance[_count];

                // The synchronous path always builds CPU data, whatever instancing is set to.
                if (asyncCall) {
                    if (instancing) {
                        ThreadSystem.Run(build_gpu_instancing);
                    }
                    else {
                        ThreadSystem.Run(build_none_gpu_instancing);
                    }
                }
                else {
                    build_none_gpu_instancing();
                }
            }

            /// <summary>
            /// Weighted pick in which w is a fraction of the total weight. With weights 1 and 3 and
            /// rdm 0.3, w is 1.2; it fails 1.2 &lt; 1, then passes 1.2 &lt; 4, so index 1 is
            /// chosen. It returns -1 and null when no cumulative bound exceeds w, for example when
            /// all weights are zero.
            /// </summary>
            void get_plane(out int index, out Sample sample) {
                if (_samples.Length == 1) {
                    index = 0;
                    sample = _samples[0];
                    return;
                }

                float sum = 0;
                for (int i = 0; i < _samples.Length; i++) {
                    sum += _samples[i].weight;
                }

                float pre = 0;
                var rdm = (float) _random.NextDouble();
                for (int i = 0; i < _samples.Length; i++) {
                    var plane = _samples[i];
                    var w = rdm * sum;
                    if (w < plane.weight + pre) {
                        index = i;
                        sample = plane;
                        return;
                    }

                    pre += plane.weight;
                }

                index = -1;
                sample = null;
            }

            void build_none_gpu_instancing() {
                // Lists come from ListPool and go back to it in do_dispose; start holds the
                // running vertex offset in the combined mesh.
                _vertics = ListPool<Vector3>.Get();
                _uv0 = ListPool<Vector4>.Get();
                _uv1 = ListPool<Vector4>.Get();
                _uv2 = ListPool<Vector4>.Get();
                _uv3 = ListPool<Vector4>.Get();
                _indices = ListPool<int>.Get();
                var start = 0;
                for (int i = 0; i < _count; i++) {
                    create_plant_ngi(i, ref start);
                }


                isDone = true;
            }

            /// <summary>
            /// Random values are drawn in a fixed order: sample choice when there are several
            /// samples, then position, scale, offset, rotation, time offset and time scale.
            /// Changing that order changes the layout produced by existing seeds.
            /// </summary>
            void create_plant_ngi(int index, ref int startIndex) {
                get_plane(out _, out var plane);
                var vertexCount = plane.vertices.Length;
                var vertices = plane.vertices;
                var uvs = plane.uvs;
                var colors = plane.colors;

                var position = _area.GetRandomPosition(_random);
                var scale = Vector3.Lerp(plane.minScale, plane.maxScale, (float) _random.NextDouble());
                var offset = Vector3.Lerp(plane.minOffset, plane.maxOffset,
                    (float) _random.NextDouble());
                var rotation = Mathf.Lerp(plane.orient.x, plane.orient.y, (float) _random.NextDouble());

                var matrix = Matrix4x4.TRS(position, Quaternion.Euler(0, rotation, 0), scale);
                var timeOffset = Mathf.Lerp(plane.timeOffset.x, plane.timeOffset.y, (float) _random.NextDouble());
                var timeScale = Mathf.Lerp(plane.timeScale.x, plane.timeScale.y, (float) _random.NextDouble());


                // Vertices are baked into world space. uv0 holds uv, time offset and time scale;
                // uv1 holds the wind offset, with the vertex colour's red or 1 in w; uv2 holds the
                // scaled local vertex length in w; uv3 holds the plant's world origin.
                for (int i = 0; i < vertexCount; i++) {
                    var vert = vertices[i];
                    var vertWorld = matrix.MultiplyPoint(vert);
                    _vertics.Add(vertWorld);

                    var uv = uvs[i];
                    var r = (Vector4) uv;
                    r.z = timeOffset;
                    r.w = timeScale;
                    _uv0.Add(r);

                    var wind = (Vector4) offset;
                    // A mesh with fewer colours than vertices falls back to white's red channel,
                    // which is 1.
                    wind.w = i < colors.Length ? colors[i].r : Color.white.r;
                    _uv1.Add(wind);

                    var uv2 = Vector4.zero;
                    var scaledVert = Vector3.Scale(vert, scale);
                    uv2.w = scaledVert.magnitude;
                    _uv2.Add(uv2);

                    _uv3.Add(matrix.MultiplyPoint(Vector3.zero));
                }

                var indices = plane.indices;
                for (int i = 0; i < indices.Length; i++) {
                    // Sample indices are shifted by the vertices already emitted, so a second
                    // plant after a 24-vertex plant has its indices offset by 24.
                    _indices.Add(startIndex + indices[i]);
                }

                // Records where this plant's vertices start in the combined mesh and how many it
                // owns.
                var instance = new PlantInstance {
                    position = position,
                    start = startIndex,
                    numVertices = vertexCount,
                    force = Vector3.zero
                };
                _instances[index] = instance;

                startIndex += vertexCount;
            }

            /// <summary>
            /// Runs on the main thread after the worker finishes; UV2 must be set before
            /// vo.setup(mesh) reads it as the force buffer.
            /// </summary>
            internal void setup(plant_cpu_vo vo) {
                var mesh = new Mesh() {name = "__PLANT_GROUP_CPU_MESH__", hideFlags = HideFlags.HideAndDontSave};
                mesh.SetVertices(_vertics);
                mesh.SetUVs(0, _uv0);
                mesh.SetUVs(1, _uv1);
                mesh.SetUVs(2, _uv2);
                mesh.SetUVs(3, _uv3);
                mesh.SetIndices(_indices.ToArray(), MeshTopology.Triangles, 0);
                mesh.RecalculateNormals();

                vo.setup(mesh).setup(_instances);
            }


            /// <summary>
            /// All arrays are sized to _count, and every plant uses the first sample's vertex
            /// count.
            /// </summary>
            private void build_gpu_instancing() {
                _matrics = new Matrix4x4[_count];
                _winds = new Vector4[_count];
                _forces = new Vector4[_count];
                _scales = new Vector4[_count];
                _timeOffsets = new Vector4[_count];

                var vertexCount = _samples[0].vertexCount;
                for (int i = 0; i < _count; i++) {
                    create_plant_gi(i, vertexCount);
                }

                isDone = true;
            }

            /// <summary>
            /// Always uses the first sample and skips get_plane, so with several samples the same
            /// seed yields a different layout than the CPU build. Scale stays out of the matrix and
            /// goes in _scales.
            /// </summary>
            private void create_plant_gi(int index, int vertexCount) {
                var plane = _samples[0];

                var position = _area.GetRandomPosition(_random);
                var scale = Vector3.Lerp(plane.minScale, plane.maxScale, (float) _random.NextDouble());
                var offset = Vector3.Lerp(plane.minOffset, plane.maxOffset,
                    (float) _random.NextDouble());
                var rotation = Mathf.Lerp(plane.orient.x, plane.orient.y, (float) _random.NextDouble());

                var matrix = Matrix4x4.TRS(position, Quaternion.Euler(0, rotation, 0), Vector3.one);
                var timeOffset = Mathf.Lerp(plane.timeOffset.x, plane.timeOffset.y, (float) _random.NextDouble());
                var timeScale = Mathf.Lerp(plane.timeScale.x, plane.timeScale.y, (float) _random.NextDouble());

                _matrics[index] = matrix;
                _winds[index] = offset;
                _scales[index] = scale;
                _forces[index] = Vector4.zero;
                // The Vector2 widens to a Vector4 with z and w set to zero.
                _timeOffsets[index] = new Vector2(timeOffset, timeScale);

                var instance = new PlantInstance {
                    position = position,
                    force = Vector3.zero,
                    numVertices = vertexCount
                };
                _instances[index] = instance;
            }

            /// <summary>
            /// Hands over the arrays first and the first sample's shared mesh last, relying on the
            /// visual object's gating order.
            /// </summary>
            internal void setup(plant_gpu_vo vo) {
                vo.setup(_matrics, _winds, _forces, _scales, _timeOffsets)
                    .setup(_instances)
                    .setup(_samples[0].sharedMesh);
            }

            /// <summary>
            /// Guards against releasing the pooled lists twice, since both Dispose and the
            /// finalizer call do_dispose.
            /// </summary>
            private bool _disposed;

            private void do_dispose() {
                if (!_disposed) {
                    _disposed = true;
                    if (_vertics != null) ListPool<Vector3>.Release(_vertics);
                    if (_uv0 != null) ListPool<Vector4>.Release(_uv0);
                    if (_uv1 != null) ListPool<Vector4>.Release(_uv1);
                    if (_uv2 != null) ListPool<Vector4>.Release(_uv2);
                    if (_uv3 != null) ListPool<Vector4>.Release(_uv3);
                    if (_indices != null) ListPool<int>.Release(_indices);
                    _vertics = null;
                    _uv0 = null;
                    _uv1 = null;
                    _uv2 = null;
                    _uv3 = null;
                    _indices = null;
                }
            }

            /// <summary>
            /// Runs only when Dispose was never called, because Dispose suppresses finalization.
            /// </summary>
            ~plant_builder() {
                do_dispose();
            }

            public void Dispose() {
                do_dispose();
                GC.SuppressFinalize(this);
            }
        }

        private interface IPlaneVO {
            void Dispose();
            void Tick(double now);
        }


        private static class Helper {
            /// <summary>
            /// Each entity adds a sphere with its position and radius times mul in w; for example,
            /// radius 0.5 with mul 2 gives w = 1. Model entities with physic cylinders add one
            /// sphere per cylinder. The lock matches the worker's copy.
            /// </summary>
            internal static void set_collider(IList<IMovable> list, IList<Vector4> shareColliders, float mul) {
                lock (shareColliders) {
                    shareColliders.Clear();

                    for (int i = 0; i < list.Count; i++) {
                        var entity = list[i];
                        var position = entity.position;
                        shareColliders.Add(
                            new Vector4(position.x, position.y, position.z, entity.radius * mul));
                        if (!(entity is IModelEntity modelEntity) ||
                            !(modelEntity.physic?.cylinders is { } cylinders)) continue;
                        for (int j = 0; j < cylinders.Count; j++) {
                            var wall = cylinders[j];
                            position = wall.position;
                            shareColliders.Add(new Vector4(position.x, position.y, position.z,
                                wall.radius * mul));
                        }
                    }
                }
            }

            /// <summary>
            /// Reuses dst when it is large enough and otherwise allocates exactly count entries;
            /// entries past count are stale, so callers must use the count that is returned.
            /// </summary>
            internal static T[] copy_collection<T>(ICollection<T> src, T[] dst, out int count) {
                count = src.Count;
                if (dst.Length < count) dst = new T[count];
                src.CopyTo(dst, 0);
                return dst;
            }

            /// <summary>
            /// Projects the bounds' four corners at y = 0 into viewport space and tests whether
            /// their bounding rectangle overlaps the unit viewport square; without a camera the
            /// group counts as hidden.
            /// </summary>
            internal static bool detect_camera(Rect bounds) {
                var camera = SceneCenter.mainCamera ?? Camera.main;
                if (!camera) return false;
                var verts = VectorMath.verts;
                verts[0] = camera.WorldToViewportPoint(new Vector3(bounds.x, 0, bounds.y));
                verts[1] = camera.WorldToViewportPoint(new Vector3(bounds.x, 0, bounds.yMax));
                verts[2] = camera.WorldToViewportPoint(new Vector3(bounds.xMax, 0, bounds.yMax));
                verts[3] = camera.WorldToViewportPoint(new Vector3(bounds.xMax, 0, bounds.y));
                return RectMath2F.CaculateBoundary(verts)
                    .Overlaps(new Rect(0, 0, 1, 1));
            }
        }


        [Serializable]
        public class Sample {
            public GameObject prefab;
            /// <summary>
            /// Relative weight used by get_plane; only the ratios between samples matter.
            /// </summary>
            public float weight = 0.5f;
            /// <summary>
            /// Range for the per-plant offset that the builders store as the wind value.
            /// </summary>
            public Vector3 minOffset = new Vector3(-0.7f, 0, -0.7f);
            public Vector3 maxOffset = new Vector3(-0.7f, 0, -0.7f);
            public Vector3 minScale = Vector3.one;
            public Vector3 maxScale = Vector3.one;
            /// <summary>
            /// Yaw range in degrees; timeOffset and timeScale are likewise x-to-y ranges sampled
            /// once per plant.
            /// </summary>
            public Vector2 orient = new Vector2(0, 360);
            public Vector2 timeOffset = new Vector2(0, 1);
            public Vector2 timeScale = new Vector2(10, 10);


            /// <summary>
            /// Filled by collect_meshinfo; an instancing build fills only sharedMesh and
            /// vertexCount and leaves the arrays empty.
            /// </summary>
            internal int[] indices;
            internal Vector3[] vertices;
            internal Vector2[] uvs;
            internal Color[] colors;
            internal Mesh sharedMesh;
            internal int vertexCount;

            /// <summary>
            /// The arrays are first reset to empty buffers, so any failure below leaves them empty
            /// and a CPU plant built from this sample adds no geometry.
            /// </summary>
            internal void collect_meshinfo(bool instancing) {
                indices = ZeroBuffer<int>.Buffer;
                vertices = ZeroBuffer<Vector3>.Buffer;
                uvs = ZeroBuffer<Vector2>.Buffer;
                colors = ZeroBuffer<Color>.Buffer;


                if (!prefab) {
                    Debug.LogError("prefab lost");
                    return;
                }

                var filter = prefab.GetComponentInChildren<MeshFilter>();
                if (!filter) {
                    Debug.LogError($"{prefab} has no meshfilter");
                    return;
                }

                sharedMesh = filter.sharedMesh;
                if (!sharedMesh) {
                    Debug.LogError($"{prefab} has no mesh");
                    return;
                }

                vertexCount = sharedMesh.vertexCount;
                // The GPU path draws the shared mesh directly, so copying its arrays is skipped.
                if (instancing) {
                    return;
                }

                indices = sharedMesh.triangles;
                vertices = sharedMesh.vertices;
                uvs = sharedMesh.uv;
                colors = sharedMesh.colors;
            }
        }
    }
}
