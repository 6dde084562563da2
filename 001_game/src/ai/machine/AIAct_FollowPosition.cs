/*
 * Makes the entity driven by server data. Start attaches a server info receiver and a server data
 * auxiliary, sets the entity type from the configured field, lets player entities take focus, and
 * reports completion at once.
 */
using game.ai.client;
using game.ai.entity;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai::client_follow_position")]
    public class AIAct_FollowPosition : CpxAction
    {
        public EntityType type;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
            IModelEntity e = input.GetEntity<IModelEntity>();
            e.Attach(new Aux_ServerInfoReceiver());
            e.Attach(new Aux_ServerData());
            e.entityType = type;
            if (type == EntityType.Player)
                e.focusable = true;
        }

        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            // Update does no work and reports Failure on every call.
            return pure.behavior.BehaviorStatus.Failure;
        }
    }
}
