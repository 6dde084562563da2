/*
 * Start sets the context to running, but update reports Success on every call, so the node
 * succeeds on its first update whatever that status is.
 */
using game.ai.entity;
using pure.behavior;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai::notify_move")]
    public class AIAct_NotifyMove : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            GetContext<RpxZero>(input).status = pure.database.tree.CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
