/*
 * Turns an entity to face a resolved target over time as a scene-tree action node. OnStart picks
 * the entity (the scene's follow target or the host), resolves the target relative to it, and
 * computes the final heading once from their flat offset. A 0-to-1 tween then supplies the blend
 * factor that SetProgress uses to mix the start and end angles. When instant is set, the context
 * holds a lock count on the entity's physics while the tween runs, and Pause, Resume and clear
 * keep that count balanced through the _paused flag.
 */
using game.ai.entity;
using game.manager;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.scenetree
{
    [pure.database.tree.Tree("scene:tweenLookat")]
    public sealed class SceneTween_LookAt : SceneActBase
    {
        public TargetObject target;
        public float duration;
        public TweenWrapMode wrapMode;
        public EaseType easeType;
        public int loops;
        /// <summary>
        /// When true, the scene's follow target is turned instead of the host, and the target is
        /// resolved relative to it.
        /// </summary>
        public bool forHost;
        /// <summary>
        /// When true, the entity's physics orient-interpolation lock count is raised while the
        /// tween is active.
        /// </summary>
        public bool instant;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);

            var entity = forHost ? SceneCenter.followTarget as IModelEntity : input.host;
            // A missing target, or one that is neither an IModelEntity nor a live GameObject,
            // throws instead of failing the node.
            if (!target.TryGet(entity, out var t) || !tryget_position(t, out var p1))
            {
                throw new System.Exception($"{target} target is null");
            }

            ctx.status = CompStatus.RUNING;

            // The heading is computed only here, from the offset reduced to two dimensions, so
            // later movement of the target is not followed.
            var orient = VectorMath.CalcOrientV2(VectorMath.ToVec2(p1 - entity.position).normalized);

            ctx.Cache(entity, orient, instant);

            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop();
                return;
            }

            // The tween runs from 0 to 1 as a blend factor; the actual angles are held in the
            // context.
            ctx.tween
                .SetStartValue(0)
                .SetEndValue(1)
                .SetDuration(duration)
                .SetEaseType(easeType)
                .SetLoopCount(loops == -1 ? int.MaxValue : loops)
                .SetLoopType(wrapMode)
                .Play(input.now);
        }

        /// <summary>
        /// A destroyed GameObject fails the Unity boolean check and is treated like an unsupported
        /// type: false with a zero position.
        /// </summary>
        private static bool tryget_position(object obj, out Vector3 pos)
        {
            if (obj is IModelEntity modelEntity)
            {
                pos = modelEntity.position;
                return true;
            }
            else if (obj is GameObject go && go)
            {
                pos = go.transform.position;
                return true;
            }

            pos = Vector3.zero;
            return false;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = this.GetContext<Context>(input);

            if (ctx.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                {
                    ctx.Stop();
                }
                else
                {
                    // The eased 0-to-1 value is turned into an angle by SetProgress every tick
                    // before the stop check.
                    ctx.SetProgress(ctx.tween.Update(input.now));
                    if (ctx.tween.state == TweenState.STOPPED)
                    {
                        ctx.Stop();
                    }
                }
            }

            // Completed runs also report Failure; only a RUNING context keeps the node Running.
            if (ctx.status != CompStatus.RUNING)
            {
                return BehaviorStatus.Failure;
            }

            return BehaviorStatus.Running;
        }

        protected override void OnPause(SceneInput input, SceneOutput output)
        {
            var ctx = this.GetContext<Context>(input);
            ctx.Pause();
        }

        protected override void OnResume(SceneInput input, SceneOutput output)
        {
            var ctx = this.GetContext<Context>(input);
            ctx.Resume(input.now);
        }

        private class Context : BTContext
        {
            internal readonly TweenStruct<float> tween = new TweenStruct<float>();
            private IModelEntity _target;
            private IAuxPhysic _physic;
            private float _start;
            private float _end;
            /// <summary>
            /// Records whether Pause has already given the lock back, so clear knows whether it
            /// still owes a decrement.
            /// </summary>
            private bool _paused;

            internal void Cache(IModelEntity entity, float end, bool instant)
            {
                this._target = entity;
                _start = entity.orientation;
                _end = end;
                // Only instant runs capture the physics object; a null _physic means no lock was
                // taken, and all later lock bookkeeping is skipped.
                this._physic = instant ? this._target.physic : null;
                if (_physic != null)
                {
                    _physic.orientIntepolateLockCount++;
                }
            }

            internal void SetProgress(float t)
            {
                if (_target != null)
                {
                    // LerpAngle takes the shorter way round: with _start 350 and _end 10, t = 0.5
                    // gives 360, not 180.
                    _target.orientation = Mathf.LerpAngle(_start, _end, t);
                }
            }

            internal void Pause()
            {
                // Repeated Pause calls are ignored, so the lock count drops at most once per
                // pause.
                if (this._paused == false)
                {
                    this._paused = true;
                    this.tween.Pause();
                    if (_physic != null)
                    {
                        _physic.orientIntepolateLockCount--;
                    }
                }
            }

            internal void Resume(double now)
            {
                if (this._paused)
                {
                    this._paused = false;
                    this.tween.Resume(now);
                    if (_physic != null)
                    {
                        _physic.orientIntepolateLockCount++;
                    }
                }
            }

            private void clear()
            {
                // While paused, Pause has already released the lock, so only an unpaused run
                // decrements here; with Cache, Pause and Resume this gives each increment one
                // matching decrement.
                if (_physic != null && !_paused)
                {
                    _physic.orientIntepolateLockCount--;
                }

                this.tween.Reset();
                this._target = null;
                _physic = null;
                _paused = false;
            }

            internal void Stop()
            {
                // Progress 1 writes the end angle exactly, wherever the eased tween last left it,
                // before clear releases the lock.
                this.SetProgress(1f);
                this.clear();
                this.status = CompStatus.COMPLETE;
            }

            protected override void Clean()
            {
                base.Clean();
                this.clear();
            }
        }
    }
}
