/*
 * Decorator nodes that wrap children and reshape their results, each keeping its per-run state in
 * a context fetched from input.workData. NeverStop ticks every enabled child forever, and Random
 * decides pass or fail once at start. Repeat runs its children as a sequence a set number of
 * times, UntilFailure and UntilSucess rerun a single child until it gives the awaited result, and
 * Wait succeeds after a time-scaled delay. Each OnStart sets the context status that its OnUpdate
 * later reads.
 */
using System;
using UnityEngine;

using pure.database.tree;
using pure.utils.debug;
using pure.utils.enumeration;
using pure.utils.json;
using pure.utils.timeScale;
using pure.utils.mathTools;

namespace pure.behavior
{
    public abstract class BehaviorDeco_NeverStop<T1, T2> : BehaviorTreeGroup<T1, T2> where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
    {
        /// <summary>
        /// Sets the node running once; nothing later moves it out of that state, so the node never
        /// finishes on its own.
        /// </summary>
        protected override void OnStart(T1 input, T2 output)
        {
            var context = this.GetContext<DefaultContext>(input); 
            context.status = CompStatus.RUNING;
        }


        protected override BehaviorStatus OnUpdate(T1 input, T2 output)
        {
            for (int i = 0; i < numChildren; ++i)
            {
                var child = GetChildAt(i);
                if (child.enabled)
                {
                    // Child results are ignored; finished children are neither stopped nor reset
                    // here.
                    child.Update(input, output);
                }
            }
            return BehaviorStatus.Running;
        }

    }


    public abstract class BehaviorDeco_Random<T1, T2> : BehaviorTree<T1, T2> where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
    {

        public ValueCompareType method;
        public float value;

        protected abstract float GetRandom(T1 input);

        protected override void OnStart(T1 input, T2 output)
        {
            
            float random = GetRandom(input); 
            var context = this.GetContext<DefaultContext>(input);
            // The roll is made once per start, so until the node is reset every update replays the
            // same outcome. For example, with value 0.3 and a comparison that passes when the roll
            // is lower, a roll of 0.2 stores COMPLETE.
            context.status = random.Compare(value, method) ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(T1 input, T2 output)
        {
            var context = this.GetContext<DefaultContext>(input);
           
            if (context.status != CompStatus.COMPLETE)
                return BehaviorStatus.Failure;

            return BehaviorStatus.Success;
        }

    }

    public abstract class BehaviorDeco_Repeat<T1, T2> : BehaviorTreeGroup<T1, T2> where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
    {
       
        private class Context : BTContext
        {
            /// <summary>
            /// maxLoops is fixed at start; currentLoops counts the passes in which every child
            /// finished.
            /// </summary>
            internal int maxLoops;
            internal int currentLoops = 0;
            internal bool isPause = false;
            internal System.Random randome = new System.Random();
        }


        public int count;
        public int min;
        public int max;

        protected abstract System.Random GetRandom(T1 input);

        protected override void OnStart(T1 input, T2 output)
        {
            var context = this.GetContext<Context>(input);
                    
            // System.Random.Next excludes max and throws when min exceeds max. With count 2, min 0
            // and max 3, t is 2, 3 or 4; a total of zero or less means repeat without limit.
            int t = count + context.randome.Next(min, max);
            context.maxLoops = t <= 0 ?  int.MaxValue - 1000 : t;
            context.currentLoops = 0;
            context.isPause = false;
            context.status = CompStatus.RUNING;
        }

        protected override void OnPause(T1 input, T2 output)
        {
            base.OnPause(input, output);
            var context = this.GetContext<Context>(input);
            context.isPause = true;
        }

        protected override void OnResume(T1 input, T2 output)
        {
            base.OnResume(input, output);
            var context = this.GetContext<Context>(input);
            context.isPause = false;
        }

        protected override BehaviorStatus OnUpdate(T1 input, T2 output)
        {
            var context = this.GetContext<Context>(input);

            // While paused the children are not ticked at all, and the node holds at Running.
            if (context.isPause)
            {
                return BehaviorStatus.Running;
            }

            if (context.status == CompStatus.RUNING)
            {      
                // Children run as a sequence: the first one still Running ends this tick, and
                // every child passed over has finished and is stopped. A Failure does not end the
                // pass. Children are not filtered by enabled, and Update throws on a disabled
                // node.
                for (int i = 0; i < numChildren; ++i)
                {
                    var child = GetChildAt(i);
                    if (child.Update(input,output) == BehaviorStatus.Running)
                    {
                        return BehaviorStatus.Running;
                    }
                    child.Stop(input,output);
                }

                ++context.currentLoops;

               // Below the limit, resetting every child makes the next tick start the pass again
               // from the first child.
               if (context.currentLoops < context.maxLoops)
                {
                    for (int i = 0; i < numChildren; ++i)
                    {
                        GetChildAt(i).Reset(input,output);
                    }

                }
                else
                {
                    context.status = CompStatus.COMPLETE;
                }

            }

            // Quick mode finishes after the first pass that reaches here, instead of looping up to
            // maxLoops.
            if (input.mode == ProcessMode.Quick)
            {
                context.status = CompStatus.COMPLETE;
            }


            if(context.status != CompStatus.COMPLETE)
                return BehaviorStatus.Running;
                       
            return BehaviorStatus.Success;
            
            
            
        }
    }

    public abstract class BehaviorDeco_UntilFailure<T1, T2> : BehaviorTree<T1, T2> where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
    {
        protected override void OnStart(T1 input, T2 output)
        {
            var context = this.GetContext<DefaultContext>(input); 
            context.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(T1 input, T2 output)
        {
            var context = this.GetContext<DefaultContext>(input);

            // Exactly one child is required; any other count throws on every tick.
            if (numChildren != 1)
            {
                throw new ArgumentException("count child != 1");
            }

            var child = GetChildAt(0);
            var st = GetChildAt(0).Update(input, output);

            // Failure is the awaited result and becomes this node's Success. A Success resets the
            // child so it runs again from its start next tick, while this node keeps Running.
            switch (st)
            {
                case BehaviorStatus.Failure:
                    context.status = CompStatus.COMPLETE;
                    child.Stop(input, output);
                    return BehaviorStatus.Success;
                   
                case BehaviorStatus.Running:
                     return st;
                case BehaviorStatus.Success:
                     child.Reset(input, output);
                     return BehaviorStatus.Running;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }
    }


    public abstract class BehaviorDeco_UntilSucess<T1, T2> : BehaviorTree<T1, T2> where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
    {
        protected override void OnStart(T1 input, T2 output)
        {
            var context = this.GetContext<DefaultContext>(input); 
            context.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(T1 input, T2 output)
        { var context = this.GetContext<DefaultContext>(input);

            if (numChildren != 1)
            {
                throw new ArgumentException("count child != 1");
            }

            var child = GetChildAt(0);
            var st = GetChildAt(0).Update(input, output);
            // Mirror of UntilFailure: the child's Success ends the node, and a Failure resets the
            // child for another attempt.
            switch (st)
            {
                case BehaviorStatus.Success:
                    context.status = CompStatus.COMPLETE;
                    child.Stop(input, output);
                    return BehaviorStatus.Success;
                case BehaviorStatus.Running:
                    return st;
                case BehaviorStatus.Failure:
                    child.Reset(input, output);
                    return BehaviorStatus.Running;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }
    }

    public abstract class BehaviorDeco_Wait<T1, T2> : BehaviorTree<T1, T2> where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
    {
        /// <summary>
        /// startTime and passTime are handed to CalcTime by reference and carry the time-scaled
        /// clock between ticks; due is the delay picked at start.
        /// </summary>
        private class Context : BTContext
        {
            internal double startTime;
            internal double passTime;
            internal double due;

            protected override void Clean()
            {
                base.Clean();

                startTime = 0;
                passTime = 0;
                due = 0;

            }
        }


        public float duration;
        public Vector2 durationRange;
        public TimeScaleType durationScaleType;

        protected abstract float GetRandom(T1 input);

        protected override void OnStart(T1 input, T2 output)
        {
            var context  = this.GetContext<Context>(input); 

            if (input.mode == ProcessMode.Quick)
            {
                context.status = CompStatus.COMPLETE;
                return;
            }

            // Mathf.Lerp clamps its third argument to 0..1, so the random part stays inside
            // durationRange. For example, duration 1, range (0, 2) and a roll of 0.5 give a due of
            // 2.
            context.due = this.duration + UnityEngine.Mathf.Lerp(durationRange.x, durationRange.y, GetRandom(input));

            // Only an exact zero takes this shortcut; a negative due is passed on the first
            // OnUpdate, since passTime starts at 0.
            if (context.due.Equals(0))
            {
                context.status = CompStatus.COMPLETE;
                return;
            }

            context.status = CompStatus.RUNING;
            context.startTime = input.now;
            context.passTime = 0;
        }

        protected override BehaviorStatus OnUpdate(T1 input, T2 output)
        {
            var context = this.GetContext<Context>(input); 

            input.GetTimeScale().CalcTime(input.now, durationScaleType,ref context.startTime,ref context.passTime);

            // The test is strictly greater, so with a due of 2 the node is still running while
            // passTime equals 2.
            if (context.passTime > context.due)
            {
                context.status = CompStatus.COMPLETE;
            }

            if (context.status != CompStatus.COMPLETE)
                return BehaviorStatus.Running;

            return BehaviorStatus.Success;
        }

        /// <summary>
        /// Lets subclasses finish or fail the wait early by writing the status that OnUpdate
        /// checks; any status other than COMPLETE still reads as Running unless passTime exceeds
        /// due.
        /// </summary>
        protected void SetStatus(T1 input,CompStatus st)
        {
            var context = this.GetContext<Context>(input); 
            context.status = st;
        }   

    }
}
