/*
 * A condition node: it completes when the readiness of the entity's next queued attack equals
 * compare, and fails otherwise. The result is fixed at start, and update only returns it.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai:actHasAttackVO")]
    public class AIAct_HasAttackVO : CpxAction
    {
        public bool compare;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var e = input.GetEntity<IModelEntity>();

            var ctx = GetContext<RpxZero>(input);
            // Having no next attack counts as not ready.
            bool ready = e.attackCollection.next?.ready ?? false;
            ctx.status = ready==compare ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            return ctx.status.Get();
        }
    }
}
