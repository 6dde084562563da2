/*
 * Until decorator that restarts its child after each success and finishes when the child fails.
 * The child's failure ends the node with COMPLETE status.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using System;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 装饰 用于死循环 直到某个节点  失败退出 
    /// </summary>
    [CpxAction("deco:untilFailure")]
    public class CpxAct_UntilFailure : CpxAct_Until
    {
        protected override UntilStatus Check(BehaviorStatus ctx)
        {
            switch (ctx)
            {
                case BehaviorStatus.Running: return UntilStatus.Running;
                case BehaviorStatus.Failure: return UntilStatus.Done;
                case BehaviorStatus.Success: return UntilStatus.Reset;
                default: throw new ArgumentOutOfRangeException(nameof(ctx), ctx, null);
            }
        }
    }
}
