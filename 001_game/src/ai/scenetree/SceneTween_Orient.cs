/*
 * Rotates an entity to a configured heading over time as a scene-tree action node. The heading is
 * either absolute or an offset from the entity's current orientation. The context caches the start
 * and end angles, and a 0-to-1 tween drives SetProgress, which blends them each tick. With instant
 * set, the entity's physics lock count is raised in Cache, lowered by Pause, Stop or Clean, and
 * raised again by Resume.
 */
using game.ai.entity;
using game.manager;
using pure.behavior;
using pure.database.tree;
using pure.utils.tween;
using pure.utils.tween.calc;
using UnityEngine;

namespace game.ai.scenetree
{
    [pure.database.tree.Tree("scene:tweenOrient")]
    public sealed class SceneTween_Orient : SceneActBase
    {
        public float duration;
        public TweenWrapMode wrapMode;
        public EaseType easeType;
        public float orient;
        public int loops;
        /// <summary>
        /// When true, the scene's follow target is rotated instead of the host.
        /// </summary>
        public bool forHost;
        /// <summary>
        /// When true, orient is added to the entity's current orientation: with orientation 90 and
        /// orient 45, the target heading is 135.
        /// </summary>
        public bool isOffset;
        public bool instant;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = this.GetContext<Context>(input);

            var entity = forHost ? SceneCenter.followTarget as IModelEntity : input.host;

            // The end heading is fixed here from the orientation at start time.
            var orient = isOffset ? entity.orientation + this.orient : this.orient;

            ctx.Cache(entity, orient, instant);

            ctx.status = CompStatus.RUNING;

            // A duration at or below EPSILON, or Quick mode, skips the tween and sets the end
            // heading at once.
            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop();
                return;
            }

            ctx.tween
                .SetStartValue(0)
                .SetEndValue(1)
                .SetDuration(duration)
                .SetEaseType(easeType)
                .SetLoopCount(loops == -1 ? int.MaxValue : loops)
                .SetLoopType(wrapMode)
                .Play(input.now);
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
                    // The sampled 0-to-1 value is applied before the state check, so the final
                    // sample lands before Stop writes progress 1.
                    ctx.SetProgress(ctx.tween.Update(input.now));
                    if (ctx.tween.state == TweenState.STOPPED)
                    {
                        ctx.Stop();
                    }
                }
            }

            // Completed runs report Failure too; only RUNING keeps the node Running.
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
            /// Set by Pause and cleared by Resume; it tells Clean whether the lock is still held.
            /// </summary>
            private bool _paused;

            internal void Cache(IModelEntity entity, float end, bool instant)
            {
                this._target = entity;
                _start = entity.orientation;
                _end = end;
                // Only instant runs capture the physics object; with a null _physic, every lock
                // adjustment below is skipped.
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
                    // LerpAngle blends along the shorter arc, so going from 10 to 350 turns
                    // through 0 rather than sweeping 340 degrees.
                    _target.orientation = Mathf.LerpAngle(_start, _end, t);
                }
            }

            internal void Pause()
            {
                // Guards against pausing twice, so the lock count is lowered only once.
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

            /// <summary>
            /// This clear does not touch the lock count; Stop and Clean release the lock
            /// themselves before calling it.
            /// </summary>
            private void clear()
            {
                this.tween.Reset();
                this._target = null;
                _physic = null;
                _paused = false;
            }

            internal void Stop()
            {
                this.SetProgress(1f);
                // Stop releases the lock itself and nulls _physic, so a later Clean finds no
                // physics object and does not decrement again.
                if (_physic != null)
                {
                    _physic.orientIntepolateLockCount--;
                    _physic = null;
                }

                this.clear();
                this.status = CompStatus.COMPLETE;
            }

            protected override void Clean()
            {
                base.Clean();
                // A paused run already gave back the lock in Pause, so Clean decrements only when
                // the run was active.
                if (_physic != null && this._paused == false)
                {
                    _physic.orientIntepolateLockCount--;
                }
                this.clear();
            }
        }
    }
}
