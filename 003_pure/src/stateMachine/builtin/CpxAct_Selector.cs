/*
 * Composite that tries children in order and succeeds at the first child that succeeds. The
 * current child index lives in its RpxIndexComposite context, so a child that returns Running is
 * resumed on the next update instead of restarting the scan.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using System;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 根节点 顺序选择器
    /// </summary>
    [CpxAction("action:selector")]
    public class CpxAct_Selector : CpxAct_Composite
    {
        /// <summary>
        /// 儿子执行失败立马返回
        /// </summary>
        public bool stopOnfail;
        
        protected override RpxContext get_context(CpxInput input)
        {
            return this.GetContext<RpxIndexComposite>(input);
        }

        

        protected override void on_start(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<RpxIndexComposite>(input);
            // Each start begins again at the first child.
            context.index = 0;
        }

        protected override BehaviorStatus on_update(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<RpxIndexComposite>(input);
            // Several children can finish in one update. The loop leaves only when a child is
            // running or the node has its result.
            while (context.index < this.numChildren)
            {
                var child = this.GetChildAt(context.index);
                var st    = child.Update(input, output);
                switch (st)
                {
                    case BehaviorStatus.Running:
                        return st;
                    case BehaviorStatus.Success:
                        child.Stop(input, output);
                        // The first success ends the node, and later children are not tried.
                        context.status = CompStatus.COMPLETE;
                        return st;
                    case BehaviorStatus.Failure:
                        child.Stop(input, output);
                        // With stopOnfail, the first failure ends the node and stores FAILURE
                        // in the context.
                        if (this.stopOnfail)
                        {
                            context.status = CompStatus.FAILURE;
                            return BehaviorStatus.Failure;
                        }
                        // Without stopOnfail, a failure moves on to the next child.
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                context.index++;
            }
            ;
            // Reached when every child failed or there are no children.
            context.status = CompStatus.FAILURE;
            return BehaviorStatus.Failure;
        }
    }
}
