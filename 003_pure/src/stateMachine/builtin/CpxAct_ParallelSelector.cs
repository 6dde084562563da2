/*
 * Composite that ticks its children in order within one update and returns Success as soon as any
 * child succeeds. It returns Failure when no child is still running. With stopOnfail, a child
 * already marked FAILURE ends the node with Failure.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using System;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    [CpxAction("action:parallelSelector")]
    public class CpxAct_ParallelSelector : CpxAct_Composite
    {
        /// <summary>
        /// 有孩子失败停止
        /// </summary>
        public bool stopOnfail;

        protected override RpxContext get_context(CpxInput input)
        {
            return this.GetContext<RpxZero>(input);
        }

        protected override void on_start(CpxInput input, CpxOutput output)
        {
        }

        protected override BehaviorStatus on_update(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<RpxZero>(input);
            var bRunning = false;

            for (int i = 0, count = this.numChildren; i < count; ++i)
            {
                var   child = this.GetChildAt(i);
                switch (child.GetStatus(input))
                {
                    // A child that already completed on an earlier tick ends the node at once, and
                    // the later children are not ticked.
                    case CompStatus.COMPLETE:

                        return BehaviorStatus.Success;//停止
                    case CompStatus.FAILURE:
                        // Without stopOnfail, a failed child is skipped and the scan goes on to
                        // the next child.
                        if (this.stopOnfail) return BehaviorStatus.Failure;
                        break;
                    default:
                        var childStatus = child.Update(input, output);
                        switch (childStatus)
                        {
                            case BehaviorStatus.Success:
                                child.Stop(input, output);
                                // A success found on this tick stops the child, records COMPLETE
                                // and returns without ticking the remaining children.
                                context.status = CompStatus.COMPLETE;
                                return childStatus;//停止
                            case BehaviorStatus.Failure:
                                child.Stop(input, output);
                                break;
                            case BehaviorStatus.Running:
                                bRunning = true;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        break;
                }
            }

            // Reached when no child succeeded and none is running, including when there are no
            // children, so the result is Failure.
            if (!bRunning)
            {
                return BehaviorStatus.Failure;
            }
            return BehaviorStatus.Running;
        }
    }
}
