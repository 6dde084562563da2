/*
 * Base node of the behavior tree, holding no per-run state itself: every status and context is
 * read from input.workData under this node's hierarchyId, so one tree can drive many inputs.
 * Update runs OnStart while the stored status is IDLE, then OnUpdate. Reset and Stop walk the
 * subtree depth-first, parent before children.
 */
using System;
using UnityEngine;
using XLua;
using pure.lua;
using pure.database.tree;
using pure.utils.debug;
using pure.utils.json;
using pure.utils.timeScale;
using pure.utils.mathTools;

namespace pure.behavior
{

    public abstract class BehaviorTree<T1,T2> : RuntimeTreeArray<BehaviorTree<T1, T2>> where T1:class,IBehaviorInput where  T2:class,IBehaviorOutput
    {


        /// <summary>
        /// 调用一次
        /// </summary>
        protected abstract void OnStart(T1 input, T2 output);


        /// <summary>
        /// 状态返回
        /// </summary>
        protected abstract BehaviorStatus OnUpdate(T1 input, T2 output);

        public BehaviorStatus Update(T1 input,T2 output)
        {
            // A disabled node must be skipped by its parent; calling Update on it is treated as a
            // programming error.
            if (!enabled)
            {
                throw new Exception("no enable node should not call");
            }

            if (GetStatus(input) == CompStatus.IDLE)
            {
                OnStart(input, output);
            }

            return OnUpdate(input,output);
        }

        public void Pause(T1 input,T2 output)
        {
            this.OnPause(input, output);
        }

        protected virtual void OnPause(T1 input, T2 output)
        {

        }

        public void Resume(T1 input,T2 output)
        {
            this.OnResume(input, output);
        }

        protected virtual void OnResume(T1 input, T2 output)
        {

        }

        public void Reset(T1 input,T2 output)
        {
            // Clears this node's stored state, then recurses into every child regardless of its
            // enabled flag.
            input.workData.Reset(this.hierarchyId);

            for (int i = 0; i < this.numChildren; ++i)
            {
                GetChildAt(i).Reset(input,output);
            }

        }

        public void Stop(T1 input,T2 output)
        {

            // OnStop sees the node's context before workData.Stop changes it, and children are
            // stopped only after their parent.
            this.OnStop(input, output);
            input.workData.Stop(this.hierarchyId);

            for (int i = 0; i < this.numChildren; ++i)
            {
                 GetChildAt(i).Stop(input, output);
            }

        }

        protected virtual void OnStop(T1 input, T2 output)
        {
          
        }

      

        public CompStatus GetStatus(T1 input)
        {
            return input.workData.GetStatus(this.hierarchyId);         
        }

        public TC GetContext<TC>(T1 input) where TC : class, IBTContext, new()
        {
            return input.workData.GetContext<TC>(this.hierarchyId);      
        }

       
    }

    public static class BehaviorStatusExtension
    {

        /// <summary>
        /// Maps a stored node status to the result a parent sees: WAIT and RUNING both read as
        /// Running, while IDLE has no result and throws.
        /// </summary>
        public static BehaviorStatus Get(this CompStatus status)
        {
            switch (status)
            {
                case CompStatus.IDLE:
                    throw new Exception("No behavior status for CompStatus::Idel");
                case CompStatus.WAIT:
                case CompStatus.RUNING:
                    return BehaviorStatus.Running;
                case CompStatus.COMPLETE:
                    return BehaviorStatus.Success;
                case CompStatus.FAILURE:
                    return BehaviorStatus.Failure;
                default:
                    throw new ArgumentOutOfRangeException("status", status, null);
            }
        }
             
    }
}
