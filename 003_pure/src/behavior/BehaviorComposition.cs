/*
 * Base for composite nodes that can hold off their start for a delay and then remap their result.
 * OnStart either starts at once or parks the node in WAIT with a time stamp. OnUpdate then
 * advances that clock on each tick until the delay passes, calls on_start, and goes on to
 * on_update in the same tick. Subclasses supply the per-instance context through get_context, and
 * its previous and passTime fields carry the delay between ticks.
 */
using System;
using UnityEngine;

using pure.database.tree;
using pure.utils.debug;
using pure.utils.timeScale;

namespace pure.behavior
{


    public abstract class BehaviorComposition<T1, T2> : BehaviorTreeGroup<T1, T2>,IBTreeComposite where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
    {
        /// <summary>
        /// Delay, in time-scaled units, before on_start runs; values under 0.0001 mean no delay.
        /// </summary>
        public float time;
        public TimeScaleType timeScaleType;
        public CompositionReturnMode returnMode;

        protected abstract  CompositeContext get_context(T1 input);

        protected abstract void on_start(T1 input,T2 output);

        protected abstract BehaviorStatus on_update(T1 input,T2 output);


        protected sealed override void OnStart(T1 input, T2 output)
        {
            CompositeContext context = this.get_context(input);
            
            // The small threshold treats zero and float noise as no delay, so on_start runs inside
            // this same call.
            if (time < 0.0001f)
            {
                this.on_start(input,output);
                context.status = CompStatus.RUNING;
              

            }
            else
            {
                context.previous = input.now;
                context.status = CompStatus.WAIT;
  
            }
             
        }

        

        protected sealed override BehaviorStatus OnUpdate(T1 input, T2 output)
        {

            CompositeContext context =this.get_context(input);
            
            if (context.status == CompStatus.WAIT)
            {
                input.GetTimeScale().CalcTime(input.now, timeScaleType, ref context.previous, ref context.passTime);

                // The test is strictly greater: with time 1.0 the node keeps waiting while
                // passTime is exactly 1.0.
                if (context.passTime > time)
                {
                    this.on_start(input, output);
                    context.status = CompStatus.RUNING;
                   
                }

            }

            if (context.status != CompStatus.WAIT)
            {
                return  adjust_status(this.on_update(input,output));
            }
            return BehaviorStatus.Running;
        }

        BehaviorStatus adjust_status(BehaviorStatus st)
        {
            switch (returnMode)
            {
                case CompositionReturnMode.Nature:
                    return st;
                case CompositionReturnMode.AlwaysReturnSuccess:
                    // Running always passes through so the parent keeps ticking; only a finished
                    // result is forced, e.g. Failure becomes Success.
                    return st == BehaviorStatus.Running ? BehaviorStatus.Running : BehaviorStatus.Success;
                case CompositionReturnMode.AlwaysReturnFailure:
                    return st == BehaviorStatus.Running ? BehaviorStatus.Running : BehaviorStatus.Failure;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected sealed class DefaultComponentContext : CompositeContext
        {

        }

        protected sealed class IndexComponentContext : CompositeContext
        {
            internal int index;

            protected override void Clean()
            {
                base.Clean();
                index = 0;
            }
        }

        protected abstract class CompositeContext : BTContext
        {   
            /// <summary>
            /// Clean zeroes the delay clock so a reused context starts a fresh wait.
            /// </summary>
            internal double previous = 0;
            internal double passTime = 0;

            protected override void Clean()
            {
                  previous = 0;
                  passTime = 0;
            }
        }
    }
}
