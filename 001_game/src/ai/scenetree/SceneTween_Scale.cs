/*
 * Scales an entity uniformly to a target value over time as a scene-tree action node. The tween
 * runs from the entity's scale at start to the configured scale, and each tick writes the eased
 * value through SetScale. When the tween stops, or Quick mode is seen, Stop writes the exact
 * target and drops the entity reference.
 */
using game.ai.entity;
using game.manager;
using pure.behavior;
using pure.database.tree;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.scenetree
{
    [pure.database.tree.Tree("scene:tweenScale")]
    public sealed class SceneTween_Scale : SceneActBase
    {
        public float duration;
        public TweenWrapMode wrapMode;
        public EaseType easeType;
        /// <summary>
        /// A single float target; the entity's scale property takes one value, not a per-axis
        /// vector.
        /// </summary>
        public float scale;
        public int loops;
        public bool forHost;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = this.GetContext<Context>(input);

            var entity = forHost ? SceneCenter.followTarget as IModelEntity : input.host;

            ctx.entity = entity;
            ctx.status = CompStatus.RUNING;

            // A duration at or below EPSILON, or Quick mode, sets the target scale at once.
            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop(scale);
                return;
            }

            // The start value is read from the entity now, so a repeated run tweens from wherever
            // the previous run left it.
            ctx.tween
                .SetStartValue(ctx.entity.scale)
                .SetEndValue(scale)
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
                    // Quick mode during a run jumps to the configured scale field.
                    ctx.Stop(scale);
                }
                else
                {
                    ctx.SetScale(ctx.tween.Update(input.now));
                    if (ctx.tween.state == TweenState.STOPPED)
                    {
                        ctx.Stop(scale);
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
            var ctx = GetContext<Context>(input);
            ctx.tween?.Pause();
        }

        protected override void OnResume(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.tween?.Resume(input.now);
        }

        private class Context : BTContext
        {
            internal readonly TweenStruct<float> tween = new TweenStruct<float>();
            internal IModelEntity entity;

            internal void SetScale(float val)
            {
                // After clear has dropped the entity, scale writes are skipped.
                if (entity != null)
                {
                    entity.scale = val;
                }
            }

            internal void Stop(float val)
            {
                this.SetScale(val);
                this.clear();
                this.status = CompStatus.COMPLETE;
            }

            private void clear()
            {
                this.tween.Reset();
                this.entity = null;
            }

            /// <summary>
            /// Runs the base cleanup and then resets the tween and entity, as Stop does.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                clear();
            }
        }
    }
}
