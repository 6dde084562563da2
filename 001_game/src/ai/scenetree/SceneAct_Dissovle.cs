/*
 * Scene-tree action that fades the host in or out with a dissolve shader. OnStart turns the
 * dissolve keyword on and records the start time and threshold range. Each OnUpdate sets the
 * threshold from elapsed time until the fraction passes 1. Context.Clear then applies the final
 * visibility, turns the keyword off and resets the threshold to 0, and Clean runs the same reset
 * if the action is torn down part way.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.utils.material;

namespace game.ai.scenetree
{
    [Tree ("scene:dissolve")]
    public sealed class SceneAct_Dissovle : SceneActBase
    {
        /// <summary>
        /// 溶解过程需要的时间
        /// </summary>
        public float duration;

        /// <summary>
        /// true 表示溶解出来, false表示溶解消失
        /// </summary>
        public bool show;

        class Context : BTContext
        {
            internal double startTime;
            internal UnityEngine.Vector2 range;
            internal IModelEntity entity;
            internal bool show;

            protected override void Clean ()
            {
                base.Clean ();
                Clear ();
            }

            /// <summary>
            /// Visibility is set to the show flag captured at start, so a fade-out ends with the
            /// entity hidden and a fade-in with it shown.
            /// </summary>
            internal void Clear ()
            {
                if (entity != null)
                {
                    entity.visible = show;
                    var fn = new SetShaderKeywordEnabledJob ();
                    fn.Call (entity, ShaderProperty.KDissolveOn, false);
                    var fn2 = new SetShaderPropertyFloatJob ();
                    fn2.Call (entity, ShaderProperty.DissolveThreshold, 0);
                }
                entity = null;
            }
        }

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            if (input.mode == ProcessMode.Quick)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }
            ctx.show = show;
            ctx.entity = input.host;
            // Showing runs the threshold from 1 down to 0, and hiding runs it from 0 up to 1.
            ctx.range = show ? new UnityEngine.Vector2 (1, 0) : new UnityEngine.Vector2 (0, 1);
            ctx.startTime = input.now;
            var fn = new SetShaderKeywordEnabledJob ();
            fn.Call (input.host, ShaderProperty.KDissolveOn, true);
            // Non-positive durations become 0.1 so the elapsed fraction never divides by zero; the
            // field stays changed for later runs.
            if (duration <= 0) duration = 0.1f;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            if (ctx.status == CompStatus.RUNING)
            {
                var perc = (float)(input.now - ctx.startTime) / duration;
                if (perc > 1 || input.mode == ProcessMode.Quick)
                {
                    ctx.status = CompStatus.COMPLETE;
                    perc = 1f;
                }
                // The final update writes no threshold; Clear resets it to 0 and applies
                // visibility instead.
                if (ctx.status != CompStatus.COMPLETE)
                {
                    var fn2 = new SetShaderPropertyFloatJob ();
                    fn2.Call (input.host, ShaderProperty.DissolveThreshold, UnityEngine.Mathf.Lerp (ctx.range.x, ctx.range.y, perc));
                }
                else
                    ctx.Clear ();
            }
            return ctx.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }
}
