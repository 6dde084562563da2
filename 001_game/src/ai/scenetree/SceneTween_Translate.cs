/*
 * Moves one resolved object to another's position over time as a scene-tree action node. Both
 * source and destination are resolved from the host, and each position is read with its offset,
 * either from a GameObject's transform or from an IMovable. The destination is sampled once at
 * start, so the tween heads to where the destination was then. Each tick, the context writes the
 * sample back to the source by its type, through the transform or IMovable.MoveTo.
 */
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.scenetree
{
    [pure.database.tree.Tree("scene:tweenTranslate")]
    public sealed class SceneTween_Translate : SceneActBase
    {
        public TargetObject srcObj;
        public Vector3 srcOffset;
        public TargetObject dstObj;
        public Vector3 dstOffset;
        public float duration;
        public TweenWrapMode wrapMode;
        public EaseType easeType;
        public int loops;

        /// <summary>
        /// A GameObject uses its transform position; any other object is cast to IMovable, and an
        /// object of neither type throws InvalidCastException from that cast.
        /// </summary>
        private static Vector3 get_position(object o, Vector3 offset)
        {
            if (o is GameObject go1)
            {
                return go1.transform.position + offset;
            }
            else
            {
                return ((game.physic.IMovable)o).position + offset;
            }
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = this.GetContext<Context>(input);

            // The out argument stores the resolved source directly in ctx.runner.
            if(!this.srcObj.TryGet(input.host, out ctx.runner))
            {
                ctx.status = CompStatus.FAILURE;
                pure.utils.debug.GlobalLogger.Error("no target found");
                return;
            }

            // A missing destination also fails the node, but without a log entry.
            if (!dstObj.TryGet(input.host, out var dstTriple))
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }

            Vector3 from = get_position(ctx.runner, srcOffset);
            // The destination position is captured once; if the destination moves afterwards, the
            // end point does not change.
            var dst = ctx.dst = get_position(dstTriple, dstOffset);

            // Status is not set to RUNING on this path; Stop marks the context COMPLETE directly.
            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop(dst);
                return;
            }

            ctx.tween
                .SetStartValue(from)
                .SetEndValue(dst)
                .SetDuration(duration)
                .SetEaseType(easeType)
                .SetLoopCount(loops == -1 ? int.MaxValue : loops)
                .SetLoopType(wrapMode)
                .Play(input.now);
            // RUNING is set only after the tween starts playing, so a failed or snapped start
            // never reports Running.
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            
            if (ctx.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                {
                    ctx.Stop(ctx.dst);
                }
                else
                {
                    // The sample is written to the runner before the state check, and Stop then
                    // puts it exactly on dst.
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
            var ctx = this.GetContext<Context>(input);
            ctx.tween?.Pause();
        }

        protected override void OnResume(SceneInput input, SceneOutput output)
        {
            var ctx = this.GetContext<Context>(input);
            ctx.tween?.Resume(input.now);
        }

        private class Context : BTContext
        {
            internal readonly TweenStruct<Vector3> tween = new TweenStruct<Vector3>();
            internal object runner;
            internal Vector3 dst;

            internal void MoveTo(Vector3 val)
            {
                switch (this.runner)
                {
                    // The when-guard skips destroyed GameObjects, which compare false in Unity;
                    // such a runner matches no case and is not moved.
                    case GameObject go when go:
                        go.transform.position = val;
                        break;
                    // A runner that is not a GameObject but implements IMovable moves through
                    // MoveTo; any other type falls through without effect.
                    case game.physic.IMovable posable:
                        posable.MoveTo(val);
                        break;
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
                // Dropping runner turns later MoveTo calls into no-ops, since null matches no
                // case.
                this.runner = null;
                tween.Reset();
            }

            protected override void Clean()
            {
                base.Clean();
                this.clear();
            }
        }
    }
}
