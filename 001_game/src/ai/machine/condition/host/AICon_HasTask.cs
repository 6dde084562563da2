/*
 * Condition that checks whether the task returned by HostTaskManager.Peek has the given type. Only
 * that peeked task is examined.
 */
using game.lua;
using pure.stateMachine.machine;
using pure.utils.debug;
using pure.utils.enumeration;

namespace game.ai.machine.condition.host
{
    [CpxCondition("ai:hostHasTask")]
    public class AICon_HasTask : CpxCondition
    {
        public HostTaskType type;
        public bool compare;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var cpx = HostTaskManager.Peek();
            var hasTask = cpx != null && cpx.type == type;
            return compare == hasTask;
        }
    }
}
