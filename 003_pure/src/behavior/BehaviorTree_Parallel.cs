/*
 * Parallel composite: on each tick it updates each enabled child that has not yet finished, and
 * the group ends once none is running. It succeeds if at least one child succeeded, fails only
 * when all enabled children failed, and stores that result in its context.
 */
using System;
using pure.database.tree;

namespace pure.behavior
{


    public abstract class BehaviorTree_Parallel<T1, T2> : BehaviorComposition<T1, T2>, IBTreeCompositeParallel where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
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

          // hasSuccess stays true only while no child has succeeded or is running, so despite its
          // name it marks the all-failed case. With no enabled children it remains true and the
          // node fails.
          bool hasRun = false;

          bool hasSuccess = true;

          int numChildren = this.numChildren;

          for (int i = 0; i < numChildren; ++i)
          {
              BehaviorTree<T1,T2> child = this.GetChildAt(i);
              if (!child.enabled)
              {
                  continue;
              }

              CompStatus childStatus = child.GetStatus(input);
              // Children already at COMPLETE or FAILURE are not ticked again; any other status,
              // IDLE included, goes through Update, which starts an idle child.
              switch (childStatus)
              {   
                  case CompStatus.FAILURE:
                      break;
                  case CompStatus.COMPLETE:
                      hasSuccess = false;
                      break;
                  default:

                      switch (child.Update(input, output))
                      {
                          case BehaviorStatus.Success:
                              child.Stop(input,output);
                              hasSuccess = false;
                              break;
                          case BehaviorStatus.Running:
                              hasRun = true;
                              hasSuccess = false;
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

          // For example, results of fail, success and running give Running; once the last child
          // succeeds the node returns Success.
          if (hasRun)
          {
              return BehaviorStatus.Running;
          }

          if (hasSuccess)
          {
              context.status = CompStatus.FAILURE;
              return BehaviorStatus.Failure;
          }
          else
          {
              context.status = CompStatus.COMPLETE;
              return BehaviorStatus.Success;
          }


        }

    }
}
