/*
 * Adds a global TimeScalar of the given scale that ends at now plus duration, then keeps the node
 * going for the same duration. The elapsed check in OnUpdate is not gated by status. For example,
 * a node started at 5 with duration 0.3 completes and reports Success on the first update after
 * 5.3.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.ticker;

namespace game.ai.firefx
{
    [Tree("fx:global_time_scale", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_GlobalTimeScale : FirefxAction
    {
        public float scale;
        public float duration;

        #region Nested type: Context

        sealed class Context : BTContext
        {
            internal double startTime;
        }

        #endregion

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            TimeScalar.Add(new TimeScalar { scalar = scale, duetime = input.now + duration });
            ctx.startTime = input.now;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (input.now - ctx.startTime > duration)
            {
                ctx.status = CompStatus.COMPLETE;
            }

            if (ctx.status != CompStatus.COMPLETE)
                return BehaviorStatus.Failure;
            return BehaviorStatus.Success;
        }
    }
}
