using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using System;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 根节点 顺序执行器 执行器
    /// </summary>
    [CpxAction("action:sequence")]
    public class CpxAct_Sequence : CpxAct_Composite
    {
        protected override sealed void on_start(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<RpxIndexComposite>(input);
            context.index = 0;
        }

        protected override sealed RpxContext get_context(CpxInput input)
        {
            return this.GetContext<RpxIndexComposite>(input);
        }

        protected override sealed BehaviorStatus on_update(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<RpxIndexComposite>(input);
            while (context.index < this.numChildren)
            {
                var child = this.GetChildAt(context.index);
                var st    = child.Update(input, output);
                switch (st)
                {
                    case BehaviorStatus.Running:
                        // After ticking the child, if it returns RUNNING do
                        // not tick any other children.
                        // Save the index that RUNNING happened so that we can continue in the right place.
                        return st;

                    case BehaviorStatus.Failure:
                        child.Stop(input, output);
                        context.status  = CompStatus.FAILURE;
                        return st;

                    case BehaviorStatus.Success:
                        child.Stop(input, output);
                        // The index advances only on success, so a failed sequence restarts from
                        // index 0 only through on_start.
                        context.index++;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // An empty sequence succeeds right away.
            context.status = CompStatus.COMPLETE;
            return BehaviorStatus.Success;
        }

        // On success, continue with next node. On failure, return FAILURE. Otherwise keep returning RUNNING
    }
}
