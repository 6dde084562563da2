/*
 * Drives the scene object that shows one bullet, updated by ticks. The first tick starts a
 * coroutine that takes the prefab from the pool or loads it, clones it under the bullet's
 * environment space and applies the transform values cached so far. Later ticks advance that
 * coroutine until it ends. Once a transform exists, each tick copies position, limited or mirrored
 * rotation and scale, starts the effect once when the bullet begins playing, and syncs time scale,
 * visibility and modifiers. Exit stops the effect, resets its time scale and returns the clone to
 * the pool.
 */
using game.ai.entity;
using game.manager;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.scene.asset;
using pure.stateMachine;
using pure.ticker;
using pure.utils.debug;
using pure.utils.fileTools;
using pure.utils.memory;
using pure.utils.mathTools;
using pure.utils.task;
using pure.utils.timeScale;
using System;
using System.Collections;
using UnityEngine;

namespace game.ai.firefx {
    public class BulletRenderer : IAuxInternalTick {
        public GameObject gameObject { get; private set; }
        /// <summary>
        /// _scale, _position and _rotate hold the last values written to the transform, so
        /// unchanged values are not rewritten; they are also applied to the clone once it is built.
        /// </summary>
        Vector3 _scale = Vector3.one;
        bool _visible = true;
        public int idx;
        readonly string _asset;

        IBullet _bullet;
        Transform _transform;
        FxBulletPrefab_Dll _fx;

        Vector3 _position;
        Quaternion _rotate;
        /// <summary>
        /// Latches after the effect starts, so Play is called at most once.
        /// </summary>
        bool _played;

        public bool mirror;
        /// <summary>
        /// Full width in degrees of the sector around world left in which the model is mirrored.
        /// </summary>
        public float mirrorSector;
        public bool faceCamera;
        /// <summary>
        /// When non-zero, the yaw is passed through VectorMath.LimitAngle with angleOffset; zero
        /// keeps the rotation as is.
        /// </summary>
        public int supportAngle;
        public float angleOffset;

        public BulletRenderer(string asset) {
            _asset = asset;
        }

        IEnumerator _building;
        IBulletRenderModifier[] _modifiers;
        bool _built;
        void IAuxiliary.SetEntity(IEntity entity) {
            _bullet = entity as IBullet;
            if(_bullet== null) {
                throw new Exception($"{entity} is not IBullet");
            }
            // A placeholder name until the build replaces it with the prefab's name.
            _bullet.name = _asset;
        }

        void IAuxiliary.Enter() {
        }

        IEnumerator build() {
            // Looks up the pool by file name first; only a miss triggers the asynchronous load,
            // which is polled once per tick.
            if (!GameObjectPool.TryGetPrefab(FileTools.GetFileName(_asset), LifeMode.LongLife, out var go)) {
                var loader = AssetUtils.Load<GameObject>(_asset, AssetLife.Application);
                while (!loader.isDone) {
                    yield return null;
                }
                go = loader.asset;
                // A missing asset is logged and the coroutine ends without a transform, so the
                // per-tick updates never run.
                if (!go) {
                    var name = _bullet.controller != null ? _bullet.controller.sourceKey : "<dynamic>";
                    GlobalLogger.Error($"Bullet [{name}] render {_asset} lost");
                    yield break;
                }
            }
            var clone = GameObjectPool.Get(go, LifeMode.LongLife);
            _bullet.name = go.name;
            _transform = clone.transform;
            _fx = clone.GetComponentInChildren<FxBulletPrefab_Dll>();

            var space = _bullet.enirorment.space;
            // Parented without keeping the world position; the cached transform values are applied
            // right after.
            _transform.SetParent(space, false);
            if (_bullet.enirorment.forceLayer) _transform.SetLayerRecusive(_bullet.enirorment.layer);

            gameObject = clone;
            _transform.position = _position;
            _transform.rotation = _rotate;
            _transform.localScale = _scale;
            _modifiers = clone.GetComponentsInChildren<IBulletRenderModifier>();

            GameObjectUtils.SetActive(gameObject, _visible);
        }

        /// <summary>
        /// Starts the effect once the bullet is playing and the clone exists, syncing transform and
        /// time scale first so that it starts in place.
        /// </summary>
        void try_play() {
            if (_bullet.playing && gameObject && !_played) {
                _played = true;
                this.update_transform();
                GameObjectUtils.SetActive(gameObject, _visible);
                if (_fx) {
                    this.update_timescale();
                    _fx.Play();
                }
            }
        }

        Quaternion update_orient(Quaternion rot) {
            if (supportAngle != 0) {
                var v = rot.eulerAngles;
                v.y = VectorMath.LimitAngle(v.y, supportAngle, angleOffset);
                rot = Quaternion.Euler(v);
            }
            if (rot.eulerAngles == Vector3.zero) {
                rot = Quaternion.identity;
            }

            return rot;
        }

        void update_transform() {
            if (!_transform) return;
            if (_position != _bullet.position) {
                _position = _bullet.position;

                _transform.position = _position;
            }

            var rotate = update_orient(_bullet.rotate);

            if (_rotate != rotate) {
                _rotate = rotate;
                var rot = _rotate;
                if (faceCamera) {
                    // The camera rotation is composed in front of the bullet rotation.
                    rot = SceneCenter.cameraRotate * rot;
                }
                _transform.rotation = rot;
            }

            var scale = Vector3.one * _bullet.scale;
            if (mirror) {
                var rot = _bullet.rotate;
                var angle = Mathf.Repeat(rot.eulerAngles.y, 360);
                // Mirrors when the bullet's yaw direction lies within half of mirrorSector of
                // world left.
                if (Vector3.Angle(Vector3.left, VectorMath.Rotate(Vector3.forward, angle)) < mirrorSector * 0.5f) {
                    scale.z = -scale.z;
                    // Resetting the scale to one leaves worldToLocalMatrix with only rotation and
                    // parent scale, so the flipped world scale converts into a local scale.
                    _transform.localScale = Vector3.one;
                    scale = _transform.worldToLocalMatrix.MultiplyVector(scale);
                    _transform.localScale = scale;
                }
            }
            if (_scale != scale) {
                _scale = scale;
                _transform.localScale = scale;
            }
        }

        void update_timescale() {
            if (_fx) {
                var ts = _bullet.timeScale.GetScale(_bullet.timeScaleType);
                // Calls SetTimeScale only when the scale has changed by more than 1e-4.
                if(Math.Abs(ts-_fx.timeScale) > 1e-4f) {
                    _fx.SetTimeScale(ts);
                }
            }
        }

        void update_visible() {
            if (_visible != _bullet.visible) {
                _visible = _bullet.visible;
                if (gameObject) GameObjectUtils.SetActive(gameObject, _visible);
            }
        }

        bool processing() {
            // Advances the build one step per call and returns true while it is still running.
            if(_building != null &&!_building.MoveNext()) { _building = null; }
            return _building != null;
        }

        bool _exited;
        void ITicker.Tick(double now) {
            // After exit nothing is rebuilt and the build coroutine is no longer advanced.
            if (_exited) {
                do_exit(); return;
            }
            if (!_built) {
                _built = true;
                _building = build();
            }

            if(!processing() && _transform) {
                this.update_transform();
                this.try_play();
                this.update_timescale();
                this.update_visible();
                this.update_modifier();
            }
        }

        private void update_modifier() {
            if (!_transform) return;
            var tranf = _transform.gameObject;
            // The bullet's own modifiers run first, then those found on the prefab, on every tick.
            foreach(var m in _bullet.modifiers) {
                m.Modify(_bullet, tranf);
            }
            if(_modifiers != null) {
                foreach(var m in _modifiers) {
                    m.Modify(_bullet, tranf);
                }
            }
        }

        void do_exit() {
            if (_fx) {
                // restore timescale to default before back to pool
                // otherwise, timescale will persist when FxPrefab recycled
                _fx.SetTimeScale(1f);
                _fx.Stop();
            }
            if (gameObject) {
                GameObjectPool.Back(gameObject);
            }
            gameObject = default;
            _transform = default;
            _fx = default;
        }

        void IAuxiliary.Exit() {
            _exited = true;
            do_exit();
        }
    }
}
