/*
 * Condition that ignores the entity and checks whether HostTaskManager.Peek returns any task.
 */
using pure.stateMachine.machine;

namespace game.ai.machine.condition.host
{
    [CpxCondition("ai:hostHasAnyTask")]
    public class AICon_HasAnyTask : CpxCondition
    {
        public bool compare;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var hasTask = HostTaskManager.Peek() != null;
            return compare == hasTask;
        }
    }
}
