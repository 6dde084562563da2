/*
 * Moves an entity to a configured position over time as a scene-tree action node. OnStart chooses
 * the entity and works out the destination, either as an absolute value or as an offset from the
 * entity's local position. It then runs a Vector3 tween from that local position to the
 * destination. OnUpdate passes each sample to the entity's MoveTo, and once the tween stops it
 * places the entity exactly on the destination and clears the context.
 */
using game.ai.entity;
using game.manager;
using pure.behavior;
using pure.database.tree;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.scenetree
{
    [pure.database.tree.Tree("scene:tweenPosition")]
    public sealed class SceneTween_Position : SceneActBase
    {
        public float duration;
        public TweenWrapMode wrapMode;
        public EaseType easeType;
        public Vector3 translate;
        /// <summary>
        /// When true, translate is added to the entity's local position at start: local (2,0,0)
        /// plus translate (0,0,3) gives (2,0,3).
        /// </summary>
        public bool relative;
        public int loops;
        public bool forHost;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = this.GetContext<Context>(input);

            var entity = forHost ? SceneCenter.followTarget as IModelEntity : input.host;

            // The destination is fixed at start; later movement of the entity does not shift it.
            var dst = relative ? entity.localPosition + translate : translate;

            ctx.entity = entity;
            ctx.dst = dst;
            ctx.status = CompStatus.RUNING;

            // A duration at or below EPSILON, or Quick mode, moves the entity straight to dst.
            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop(dst);
                return;
            }

            // The tween starts from the entity's current local position, so the motion begins
            // where the entity stands.
            ctx.tween
                .SetStartValue(ctx.entity.localPosition)
                .SetEndValue(dst)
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
                    ctx.Stop(ctx.dst);
                }
                else
                {
                    // The sample is applied before the state check, and Stop then places the
                    // entity exactly on dst.
                    ctx.MoveTo(ctx.tween.Update(input.now));
                    if (ctx.tween.state == TweenState.STOPPED)
                    {
                        ctx.Stop(ctx.dst);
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
            internal readonly TweenStruct<Vector3> tween = new TweenStruct<Vector3>();
            internal IModelEntity entity;
            internal Vector3 dst;

            /// <summary>
            /// After clear has dropped the entity, this does nothing.
            /// </summary>
            internal void MoveTo(Vector3 val)
            {
                if (entity != null)
                {
                    entity.MoveTo(val);
                }
            }

            internal void Stop(Vector3 pos)
            {
                this.MoveTo(pos);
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
