/*
 * Clears all tasks through HostTaskManager once, when the action starts, and completes; no entity
 * is read.
 */
using game.lua;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.ai.machine
{
    //行为:清空所有任务
    [CpxAction("h:clearAllTask")]
    public class HostAct_ClearTask : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            ctx.status = CompStatus.COMPLETE;

            HostTaskManager.ClearTask();
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            // Updates report Success without reading the context status.
            return BehaviorStatus.Success;
        }
    }
}
