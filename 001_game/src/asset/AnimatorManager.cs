/*
 * Loads animation clips on demand into AnimatorOverrideController slots and unloads them after
 * long disuse. Add finds or creates one RuntimeController per override controller and calls its
 * Enter, which finds or creates a RuntimeState per clip key, starts a synchronous read or an
 * asynchronous load, and also queues the clips listed as follows. Update must be called regularly:
 * it steps each controller's pending loads, sweeps idle clips at most once per CHECK_INTERVAL, and
 * drops entries whose controller object has been destroyed. The ICoTask that Add returns is the
 * clip's RuntimeState.
 */
namespace game.asset {
    using pure.assetdb;
    using pure.utils.task;
    using pure.utils.memory;
    using System.Collections.Generic;
    using pure.utils.animation;
    using pure.utils.debug;
    using pure.utils.fileTools;
    using UnityEngine;

    public static class AnimatorManager {
        class RuntimeController {
            internal readonly AnimatorOverrideController controller;

            private float _checkTime;
            private Dictionary<int, RuntimeState> _states=new Dictionary<int, RuntimeState>();
            private List<RuntimeState> _loadings= new List<RuntimeState>();
            private RuntimeState _previous;

            internal RuntimeController(AnimatorOverrideController c) {
                controller = c;
            }


            /// <summary>
            /// Steps every pending load once, walking backward so RemoveAt does not skip an entry;
            /// a state leaves the list when its enumerator finishes. The idle sweep then runs only
            /// after CHECK_INTERVAL seconds; _checkTime starts at 0, so the first sweep comes once
            /// now reaches 30.
            /// </summary>
            internal void OnTick(float now) {
                for (int i = _loadings.Count - 1; i >= 0; i--) {
                    if(!_loadings[i].MoveNext())
                        _loadings.RemoveAt(i);
                }

                if (now - _checkTime < CHECK_INTERVAL) {
                    return;
                }

                _checkTime = now;
                foreach (var kv in _states) {
                    kv.Value.UnloadRedundant(now);
                }
            }

            /// <summary>
            /// If the clip is absent and the first MoveNext leaves the load running, the slot is
            /// given the previously entered state's clip until the load finishes, and the state is
            /// queued once for OnTick. _previous is set last, so the next Enter borrows this clip.
            /// </summary>
            internal ICoTask Enter(IAnimClipInfo info) {
                int key = info.GetAnimKey();
                if (!_states.TryGetValue(key, out var state)) {
                    state = new RuntimeState(controller, info);
                    _states.Add(key,state);
                }

                state.Enter();

                if (!state.clip && state.MoveNext()) {
                    if (_previous != null && _previous.clip) {
                        controller[state.name] = _previous.clip ;
                    }
                    if (!_loadings.Contains(state)) {
                        _loadings.Add(state);
                    }
                }

                load_extras(info.GetFollows());
                _previous = state;
                return state;
            }

            internal AnimationClip GetClip(int clip) {
                if (!_states.TryGetValue(clip, out var state)) {
                    return null;
                }

                return state.clip;
            }

            /// <summary>
            /// Extras are keyed by AnimatorType.GetHash of each pointer's file name; only keys not
            /// yet in _states are created and entered, so an existing extra's last-use time is not
            /// refreshed here. Empty file names are skipped.
            /// </summary>
            private void load_extras(IList<AssetPtr> extras) {
                if (extras == null || extras.Count == 0)
                    return;
                for (int i = 0; i < extras.Count; i++) {
                    var ptr = extras[i];
                    var name = FileTools.GetFileName(extras[i].file);
                    if (!string.IsNullOrEmpty(name)) {
                        var key = AnimatorType.GetHash(name);
                        if (!_states.TryGetValue(key, out var state)) {
                            state = new RuntimeState(controller, ptr, name);
                            _states.Add(key,state);
                            state.Enter();
                            if (!state.clip && state.MoveNext() && !_loadings.Contains(state)) {
                                _loadings.Add(state);
                            }
                        }
                    }
                }
            }

            internal void Dispose() {
                _states.Clear();
            }
        }

        /// <summary>
        /// One slot's load state and its ICoTask view: isDone follows _done, error is true whenever
        /// no clip is currently set, and progress mirrors the async task.
        /// </summary>
        class RuntimeState : ICoTask {
            private const AssetType ASSET_TYPE = AssetType.Animation;

            private readonly AnimatorOverrideController _controller;
            internal AnimationClip clip { get; private set; }
            internal string name { get; }
            private readonly string _file;

            private float _prevUseTime;
            private System.Collections.IEnumerator _process;
            private Asset_Animation _asset;
            private bool _done;

            bool ICoTask.isDone => _done;

            bool ICoTask.error => !clip;

            string ICoTask.errmsg => _file + " load fail";

            public float progress { get; private set; }

            /// <summary>
            /// _asset is the AssetDB Animation record for _file; when it is null, neither load path
            /// sets a clip.
            /// </summary>
            private void ensure_asset() {
                _asset = AssetDB.instance.SelectOne<Asset_Animation>(ASSET_TYPE, _file);
            }

            internal RuntimeState(AnimatorOverrideController ctrl, IAnimClipInfo info) {
                _controller = ctrl;
                name = info.GetClipName();
                _file = info.GetFile();
                ensure_asset();
            }
            
            internal RuntimeState(AnimatorOverrideController ctrl, AssetPtr asset, string clipName) {
                _controller = ctrl;
                _file = asset.file;
                name = clipName;
                ensure_asset();
            }

            /// <summary>
            /// Returns true only while an async load is still running; with no enumerator (sync
            /// read, finished, or never started) it returns false.
            /// </summary>
            internal bool MoveNext() {
                if (_process != null && !_process.MoveNext()) {
                    _process = null;
                    _done = true;
                }

                return _process != null ;
            }

            /// <summary>
            /// Each entry stamps the last-use time that UnloadRedundant measures from. loadMethod
            /// is read here, so changing it affects only later loads; the async path only creates
            /// the enumerator, which first runs on the next MoveNext.
            /// </summary>
            internal void Enter() {
                _prevUseTime = Time.unscaledTime;
                if (!clip && _process == null) {
                    if (loadMethod == AssetLoadMethod.Async) {
                        load();
                    }
                    else {
                        read();
                    }
                }
            }

            private void read() {
                read_asset_manager();
            }

            private void read_asset_manager()
            {
                if (_asset != null) {
                                        
                    var task = _asset.Read(AssetLife.SceneLife);
                    setup_clip(task.asset );
                    _done = true;
                }
            }

            private void load() {
                _process = load_asset_manager();
            }

            /// <summary>
            /// The MoveNext that sees the task done installs the clip and ends the enumerator in
            /// the same call, so _done is set then.
            /// </summary>
            private System.Collections.IEnumerator load_asset_manager() {
                if (_asset != null) {
                    var task = _asset.Load(AssetLife.SceneLife);
                    while (!task.isDone) {
                        progress = task.progress;
                        yield return null;
                    }

                    setup_clip(task.asset );
                }
            }


            private void setup_clip(AnimationClip c) {
                clip = c;
                _prevUseTime = Time.unscaledTime;
                if (_controller)
                    _controller[name]= clip;
            }

            /// <summary>
            /// Never unloads during a load. Resetting clip, progress and _done makes the next Enter
            /// start a fresh load. Example: last used at 100, checked at 700, 600 &gt;= DEAD, so it
            /// unloads.
            /// </summary>
            internal void UnloadRedundant(float now) {
                if (_process != null) return;

                if (_asset != null
                    && clip && now - _prevUseTime >= DEAD) {
                    if (_controller) {
                        _controller[name]= null;
                    }
                    _asset.DestroyImmediate();
                    clip = null;
                    progress = 0;
                    _done = false;
                }
            }
        }

        /// <summary>
        /// Seconds of unscaled time between idle sweeps of a controller's states.
        /// </summary>
        private const float CHECK_INTERVAL = 30;
        /// <summary>
        /// Seconds of unscaled time a clip may go unused before a sweep unloads it.
        /// </summary>
        private const float DEAD = 600;
        
        /// <summary>
        ///  运行时动画加载方式
        /// </summary>
        public static AssetLoadMethod loadMethod= AssetLoadMethod.Async;

        /// <summary>
        /// Keyed by controller instance, so two override controllers with the same name keep
        /// their own entries.
        /// </summary>
        private static Dictionary<AnimatorOverrideController, RuntimeController> runtimeCache = new Dictionary<AnimatorOverrideController, RuntimeController>();

        /// <summary>
        /// Returns null when the controller has no entry, the key is unknown, or the clip is not
        /// loaded. Keys are GetAnimKey for entered clips or the file-name hash for extras.
        /// </summary>
        public static AnimationClip GetClip(AnimatorOverrideController ctrl, int name) {
            if (runtimeCache.TryGetValue(ctrl, out var run_ctrl)) {
                return run_ctrl.GetClip(name);
            }

            return null;
        }

        /// <summary>
        /// Controllers whose Unity object is destroyed are collected and removed only after the
        /// loop, since a Dictionary may not change while it is enumerated.
        /// </summary>
        public static void Update() {
            var now = Time.unscaledTime;
            using (var recycleVo = new RecycleListVO<RuntimeController>()) {
                var list = recycleVo.list;

                foreach (var kv in runtimeCache) {
                    var ctrl = kv.Value;
                    if (ctrl.controller) {
                        ctrl.OnTick(now);
                    }
                    else {
                        ctrl.Dispose();
                        list.Add(ctrl);
                    }
                }

                for (int i = 0; i < list.Count; i++) {
                    runtimeCache.Remove(list[i].controller);
                }
            }
        }

        /// <summary>
        /// Returns default after logging when the animator's controller is missing or not an
        /// override controller; the log prints Null for a missing one.
        /// </summary>
        public static ICoTask Add(Animator animator, IAnimClipInfo info) {
            var ctrl = animator.runtimeAnimatorController as AnimatorOverrideController;
            if (!ctrl || ctrl == default) {
                var ctrlname = animator.runtimeAnimatorController ? animator.runtimeAnimatorController.name : "Null";
                GlobalLogger.Error(animator.name + " controller " + ctrlname + " is not AnimatorOverrideController");
                return default;
            }

            if (!runtimeCache.TryGetValue(ctrl, out var c)) {
                c = new RuntimeController(ctrl);
                runtimeCache.Add(ctrl, c);
            }

            return c.Enter(info);
        }
    }
}
