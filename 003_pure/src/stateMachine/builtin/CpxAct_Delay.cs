/*
 * Action node that waits: OnStart stores input.now in its context, and OnUpdate completes once the
 * elapsed time reaches delay.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 动作节点-延迟
    /// </summary>
    [CpxAction("actionDelay")]
    public class CpxAct_Delay : CpxAction
    {
        /// <summary>
        /// 延时时间
        /// </summary>
        public float delay;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<Context>(input);
            context.time = input.now;
            context.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<Context>(input);
            // The check uses >=, so a delay of zero or less completes on the first update; e.g.
            // start 2.0 and delay 1.5 complete when now reaches 3.5, and the status stays complete
            // after that.
            if (input.now - context.time >= delay) context.status = CompStatus.COMPLETE;
            return context.status.Get();
        }

        private sealed class Context : RpxContext
        {
            /// <summary>
            /// 开始时间
            /// </summary>
            internal double time = -1;
        }
    }
}
