/*
 * Decorator that reruns its first child until a loop count is reached, possibly several times
 * within one update. A failing child counts as a loop just like a succeeding one.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using pure.utils.debug;
using System;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 装饰 用于循环执行 只有一个孩子节点
    /// </summary>
    [CpxAction("deco:repeat")]
    public sealed class CpxAct_Repeat : CpxAction
    {
        /// <summary>
        /// 最大循环次数 
        /// </summary>
        public int maxLoops;

        private sealed class Context : RpxContext
        {
            internal int loops;
        }

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            // Zero children throws. More than one only logs an error, and the extra children are
            // ignored.
            if (this.numChildren == 0) throw new Exception($"the number children is {this.numChildren}");
            if(this.numChildren > 1) GlobalLogger.Error($"number children {numChildren} > 1, only first only is working");
            var context = this.GetContext<Context>(input);
            context.loops = 0;
            context.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            // A maxLoops of zero or less means no practical limit.
            var local_maxLoops = maxLoops <= 0 ? int.MaxValue : maxLoops;
            var context = this.GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                var child = GetChildAt(0);
                BehaviorStatus st;
                // Within one update the child is reset and run again right after each finish,
                // until it returns Running or the count is reached. E.g. maxLoops 3 with a child
                // that succeeds at once runs the child three times, resets it twice and returns
                // Success.
                while (true)
                {
                    st = child.Update(input, output);
                    if (st == BehaviorStatus.Running) return st;
                    if (++context.loops >= local_maxLoops) break;
                    child.Reset(input, output);
                }
                // The last run decides the stored result.
                context.status = st == BehaviorStatus.Success ? CompStatus.COMPLETE : CompStatus.FAILURE;
                return st;
            }
            // Once the loops are done the last result is kept, so the child is not run again.
            return context.status.Get();
        }
    }
}
