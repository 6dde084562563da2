/*
 * Start does nothing and update reports Failure on every call.
 */
using game.ai.entity;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ais:listern_client_move")]
    public class AIAct_ListernClientMove : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
        }

        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return pure.behavior.BehaviorStatus.Failure;
        }
    }
}
