/*
 * Composite that ticks every unfinished child on each update and succeeds if at least one child
 * has succeeded. Children already marked FAILURE or COMPLETE are skipped. Every other child is
 * updated, and a child that finishes is stopped at once.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using System;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 根节点-并行节点
    /// </summary>
    [CpxAction("action:parallel")]
    public class CpxAct_Parallel : CpxAct_Composite
    {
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
            // Set when any child is still running after this tick.
            var bRunning  = false;
            // This stays true only when every child has failed, because a complete, succeeding or
            // running child clears it.
            var checkBool = true;
            for (int i = 0, count = this.numChildren; i < count; ++i)
            {
                var child = this.GetChildAt(i);
                switch (child.GetStatus(input))
                {
                    case CompStatus.FAILURE:
                        break;
                    case CompStatus.COMPLETE:
                        checkBool = false;
                        break;
                    default:
                        switch (child.Update(input, output))
                        {
                            case BehaviorStatus.Success:
                                child.Stop(input, output);
                                checkBool = false;
                                break;
                            case BehaviorStatus.Running:
                                bRunning  = true;
                                checkBool = false;
                                break;
                            case BehaviorStatus.Failure:
                                child.Stop(input, output);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        break;
                }
            }

            // A running child outweighs any finished result, so the node waits until every child
            // has finished.
            if (bRunning) return BehaviorStatus.Running;
            // E.g. with three children, two failed and one succeeded gives Success, and three
            // failed gives Failure; no children at all also gives Failure.
            if (checkBool)
            {
                context.status = CompStatus.FAILURE;
                return BehaviorStatus.Failure;
            }
            context.status = CompStatus.COMPLETE;
            return BehaviorStatus.Success;
        }
    }
}
