/*
 * Tweens the color of a resolved target between two configured colors as a scene-tree action node.
 * OnStart resolves the target from the host, then either jumps straight to the end color or sets
 * up the tween held in the per-run context. OnUpdate samples that tween each tick and writes the
 * color through a ColorSetJob until the tween reports STOPPED. All run state lives in the Context
 * taken from the input, so the node object keeps only its configuration.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.utils.debug;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.scenetree
{
    [pure.database.tree.Tree("scene:tweenColor")]
    public sealed class SceneTween_Color : SceneActBase
    {
        public TargetObject target;
        public Color start;
        public Color end;
        public EaseType easeType;
        public TweenWrapMode wrapMode;
        /// <summary>
        /// A value of -1 becomes int.MaxValue when the tween is built, which acts as endless
        /// looping; any other value goes to the tween unchanged.
        /// </summary>
        public int loops;
        public float duration;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);

            // A missing target ends the node as FAILURE before any tween is set up, so the next
            // OnUpdate reports Failure.
            if (!target.TryGet(input.host, out var t))
            {
                ctx.status = CompStatus.FAILURE;
                GlobalLogger.Error($"No Target find at {target.mode} {target.id}");
                return;
            }

            ctx.target = t;
            
            ctx.status = CompStatus.RUNING;

            // A duration at or below EPSILON, or Quick mode, skips the tween and applies the end
            // color at once through Stop.
            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop(end);
                return;
            }

            ctx.tween
                .SetStartValue(start)
                .SetEndValue(end)
                .SetDuration(duration)
                .SetEaseType(easeType)
                .SetLoopCount(loops == -1 ? int.MaxValue : loops)
                .SetLoopType(wrapMode)
                .Play(input.now);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);

            if (ctx.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                {
                    ctx.Stop(end);
                }
                else
                {
                    // The sample is written before the state check, so the last tick still applies
                    // the tween's final value before Stop forces the exact end color.
                    ctx.SetColor(ctx.tween.Update(input.now));
                    if (ctx.tween.state == TweenState.STOPPED)
                    {
                        ctx.Stop(end);
                    }
                }
            }

            // Both COMPLETE and FAILURE report Failure here; only a RUNING context keeps the node
            // Running.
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
            internal readonly TweenStruct<Color> tween = new TweenStruct<Color>();
            internal object target;

            /// <summary>
            /// A fresh default ColorSetJob is made on each call, and it receives the target as an
            /// untyped object.
            /// </summary>
            internal void SetColor(Color val)
            {
                var job = default(ColorSetJob);
                job.Call(target, val);
            }

            internal void Stop(Color color)
            {
                SetColor(color);
                // Resets the tween and drops the target reference after the final color is
                // written.
                this.clear();
                this.status = CompStatus.COMPLETE;
            }

            private void clear()
            {
                tween.Reset();
                target = null;
            }

            /// <summary>
            /// Runs the base cleanup and then the same reset that Stop uses, so a reused context
            /// starts with an idle tween and no target.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                this.clear();
            }
        }
    }
}
