/*
 * Sequence composite: runs enabled children one after another and succeeds only when all of them
 * succeed. The current child index lives in the per-input context, so a Running child is resumed
 * on the next tick instead of starting over.
 */
using System;
using pure.database.tree;

namespace pure.behavior
{
    public abstract class BehaviorTree_Sequence<T1, T2> : BehaviorComposition<T1, T2>,
        IBTreeCompositeSequence
        where T1 : class, IBehaviorInput
        where T2 : class, IBehaviorOutput
    {
        protected sealed override void on_start(T1 input, T2 output)
        {
            var stk = GetContext<IndexComponentContext>(input);
            stk.index = 0;
        }

        protected sealed override CompositeContext get_context(T1 input)
        {
            return GetContext<IndexComponentContext>(input);
        }


        protected sealed override BehaviorStatus on_update(T1 input, T2 output)
        {
            var stk = GetContext<IndexComponentContext>(input);
            // Example: with children [A disabled, B Success, C Running], the index moves from 0 to
            // 2 and Running is returned; the next update starts at C. With no enabled children the
            // sequence returns Success.
            while (stk.index < numChildren)
            {
                var child = GetChildAt(stk.index);
                if (!child.enabled)
                {
                    stk.index++;
                    continue;
                }

                var status = child.Update(input, output);
                switch (status)
                {
                    case BehaviorStatus.Running:
                        return status;

                    case BehaviorStatus.Success:
                        child.Stop(input, output);
                        stk.index++;
                        break;

                    case BehaviorStatus.Failure:
                        child.Stop(input, output);
                        // The first failing child fails the whole sequence, and later children are
                        // not updated.
                        stk.status = CompStatus.FAILURE;
                        return status;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            stk.status = CompStatus.COMPLETE;
            return BehaviorStatus.Success;
        }
    }
}
