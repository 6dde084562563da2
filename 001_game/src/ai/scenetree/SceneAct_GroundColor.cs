/*
 * Tweens the color of an isometric ground layer, located by instance id, from its current color to
 * a configured color. OnStart resolves the layer and either applies the color at once (zero
 * duration or quick mode) or starts a TweenStruct. OnUpdate samples the tween with the scene time
 * each tick and writes the value until the tween stops. Pause and resume forward to the tween with
 * the current time.
 */
using game.mono.isometric;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:groundColor")]
    public sealed class SceneAct_GroundColor : SceneActBase
    {
        #region struct Context

        /// <summary>
        /// Holds the target layer and the running tween; Stop writes the final color, drops the
        /// layer and completes.
        /// </summary>
        class Context : BTContext
        {
            public readonly TweenStruct<Color> tween = new TweenStruct<Color>();
            public IsoLayer_Dll layer;

            /// <summary>
            /// The layer is tested with Unity's bool conversion, so a destroyed layer is skipped
            /// rather than written.
            /// </summary>
            public void SetColor(Color c)
            {
                if (layer)
                {
                    layer.color = c;
                }
            }

            /// <summary>
            /// Callers pass the configured color, so the layer always ends on the target color
            /// wherever the tween stopped.
            /// </summary>
            public void Stop(Color color)
            {
                SetColor(color);
                clear();
                status = CompStatus.COMPLETE;
            }

            /// <summary>
            /// Nulling the layer makes any later SetColor call a no-op.
            /// </summary>
            private void clear()
            {
                tween.Reset();
                layer = null;
            }

            protected override void Clean()
            {
                base.Clean();
                clear();
            }
        }

        #endregion

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            var layer = GameObjectUtils.InstanceIdToObject<IsoLayer_Dll>(ground);
            // An id that does not resolve to a live layer completes immediately without changing
            // anything.
            if (!layer)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.layer = layer;
            ctx.status = CompStatus.RUNING;
            // For example, a duration of 0 or quick mode applies the final color in OnStart with
            // no tween.
            if (duration < SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop(color);
            }
            else
            {
                // The start value is the layer's current color, so the fade begins wherever an
                // earlier action left it. A loops value of -1 becomes int.MaxValue repeats.
                ctx.tween
                    .SetStartValue(layer.color)
                    .SetEndValue(color)
                    .SetDuration(duration)
                    .SetEaseType(easeType)
                    .SetLoopCount(loops == -1 ? int.MaxValue : loops)
                    .SetLoopType(wrapMode)
                    .Play(input.now);
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                {
                    ctx.Stop(color);
                }
                else
                {
                    ctx.SetColor(ctx.tween.Update(input.now));
                    // After the last loop the tween reports STOPPED; Stop then writes the exact
                    // end color.
                    if (ctx.tween.state == TweenState.STOPPED)
                    {
                        ctx.Stop(color);
                    }
                }
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        protected override void OnPause(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.tween != null) ctx.tween.Pause();
        }

        protected override void OnResume(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.tween != null) ctx.tween.Resume(input.now);
        }

        #region 参数

        public float duration;
        public TweenWrapMode wrapMode;
        public EaseType easeType;
        /// <summary>
        /// Instance id that is resolved to an IsoLayer_Dll through GameObjectUtils.
        /// </summary>
        public int ground;
        public int loops;
        public Color color;

        #endregion
    }
}
