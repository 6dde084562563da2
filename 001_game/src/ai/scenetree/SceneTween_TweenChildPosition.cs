/*
 * Moves a named child of the host's model renderer over time as a scene-tree action node. OnStart
 * finds the child through the host's IModelRenderer attachment, sets its updateLocked flag, and
 * tweens from its current position to a destination that is either absolute or relative to that
 * position. Each tick the sample goes to the child's SetPosition, and Stop writes the exact
 * destination before clearing. The tween here gets no loop count or wrap mode.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.debug;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.scenetree
{
    [pure.database.tree.Tree("scene:tweenChildPosition")]
    public sealed class SceneTween_TweenChildPosition : SceneActBase
    {
        /// <summary>
        /// The name passed to GetChildByName on the host's renderer.
        /// </summary>
        public string part;
        public float duration;
        public EaseType easeType;
        public Vector3 translate;
        public bool relative;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);

            var entity = input.host;
            // The null-conditional covers a host without an IModelRenderer attachment; that case
            // and a missing child both log the same error and fail the node.
            var childRenderer = entity.GetAttach<IModelRenderer>()?.GetChildByName(part);
            if (childRenderer == null)
            {
                GlobalLogger.Error($"{entity.name} modelRenderer lost");
                ctx.status = CompStatus.FAILURE;
                return;
            }

            // updateLocked is set before the position is read and is not changed by Stop or clear
            // in this node.
            childRenderer.updateLocked = true;
            var src = childRenderer.GetPosition();
            var dst = translate;
            if (relative)
            {
                // Relative mode adds the current position: src (0,1,0) with translate (0,0.5,0)
                // gives dst (0,1.5,0).
                dst += src;
            }

            ctx.target = childRenderer;
            ctx.dst = dst;

            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop(dst);
                return;
            }

            // Only start, end, duration and ease are set; loop count and wrap mode stay as the
            // tween already has them.
            ctx.tween
                .SetStartValue(src)
                .SetEndValue(dst)
                .SetDuration(duration)
                .SetEaseType(easeType)
                .Play(input.now);

            // Set after Play, so a snapped start goes straight to COMPLETE through Stop.
            ctx.status = CompStatus.RUNING;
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
                    // The sample is applied before the state check, and Stop then writes dst
                    // exactly.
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
            internal IChildRenderer target;
            internal Vector3 dst;

            internal void MoveTo(Vector3 val)
            {
                // After clear has dropped the child, position writes are skipped.
                if (target != null)
                {
                    target.SetPosition(val);
                }
            }

            internal void Stop(Vector3 v)
            {
                MoveTo(v);
                clear();
                status = CompStatus.COMPLETE;
            }

            private void clear()
            {
                tween.Reset();
                target = null;
            }

            protected override void Clean()
            {
                base.Clean();
                clear();
            }
        }
    }
}
