/*
 * A behavior-tree action with no effect of its own: on start it marks its RpxProgress context
 * complete, and every update reports success.
 */
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;

namespace dorlabex.ai.machine
{
    public class AIAct_FightRobot : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var context  = GetContext<RpxProgress>(input);
            context.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
