/*
 * Condition that asks the Lua mission bridge whether the entity's id holds missionId, and compares
 * the answer with compare.
 */
using game.lua;
using pure.stateMachine.machine;
using pure.utils.debug;
using pure.utils.enumeration;

namespace game.ai.machine.condition.core
{
    [CpxCondition("ai:hasMission")]
    public class AICon_HasMission : CpxCondition
    {
        public int missionId;
        public bool compare;
        public bool debug;
        
        protected override bool CheckValidate(in TransitionContext ctx)
        {
            return BridgeLuaMissionManager.EntityHasMission(ctx.entity.id, missionId) == compare;
        }
    }
}
