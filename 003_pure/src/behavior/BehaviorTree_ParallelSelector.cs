/*
 * Parallel selector: on each tick it updates the enabled, unfinished children in order and
 * succeeds as soon as one of them succeeds, leaving the later children untouched for that tick. It
 * fails once no child is still running and none has succeeded.
 */
using System;
using pure.database.tree;

namespace pure.behavior
{

    public abstract class BehaviorTree_ParallelSelector<T1, T2> : BehaviorComposition<T1, T2>, IBTreeCompositeParallel where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
    {


        protected override BehaviorComposition<T1, T2>.CompositeContext get_context(T1 input)
        {
            return this.GetContext<BehaviorComposition<T1, T2>.DefaultComponentContext>(input);
        }
     
        protected override void on_start(T1 input, T2 output)
        {
            
        }


        protected sealed override BehaviorStatus on_update(T1 input, T2 output)
        {

            BehaviorComposition<T1, T2>.DefaultComponentContext context = this.GetContext<BehaviorComposition<T1, T2>.DefaultComponentContext>(input);

            bool hasRun = false;

            int numChildren = this.numChildren;

            for (int i = 0; i < numChildren; ++i)
            {
                BehaviorTree<T1,T2> child = this.GetChildAt(i);
                if (!child.enabled)
                {
                    continue;
                }

                // A child already at COMPLETE ends the scan with Success at once.
                switch (child.GetStatus(input))
                {
                    case CompStatus.FAILURE:
                        break;
                    case CompStatus.COMPLETE:
                        return BehaviorStatus.Success;
                    default:
                        // IDLE, WAIT and RUNING children are ticked; Update starts an idle child
                        // first.
                        BehaviorStatus childStatus = child.Update(input, output);
                        switch (childStatus)
                        {
                            case BehaviorStatus.Success:
                                child.Stop(input,output);
                                // Only the winning child is stopped here; the remaining children
                                // keep whatever state they had.
                                context.status = CompStatus.COMPLETE;
                                return childStatus;
                            case BehaviorStatus.Failure:
                                child.Stop(input, output);
                                break;
                            case BehaviorStatus.Running:
                                // One running child is enough to keep the selector running, even
                                // if every other child has failed.
                                hasRun = true;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        break;
                }

            }
            // Like the success path, the failure path records its result in context.status.
            if (!hasRun)
            {
                // This is also reached with no enabled children, which counts as failure.
                context.status = CompStatus.FAILURE;
                return BehaviorStatus.Failure;
            }

            return BehaviorStatus.Running;

        }

    }
}
