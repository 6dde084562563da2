/*
 * Completes at once and empties the entity's attack collection, so a later chase or attack sees no
 * queued attack; every update reports Success.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai:clearAttackVO")]
    public class AIAct_ClearAttackVO : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
            IModelEntity model = input.GetEntity<IModelEntity>();
            model.attackCollection.Clear();
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
