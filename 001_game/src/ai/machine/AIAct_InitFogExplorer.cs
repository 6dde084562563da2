/*
 * Attaches a fog explorer auxiliary with the configured radius to the entity and marks the action
 * complete during start; update returns Failure on every call.
 */
using game.ai.auxliliary;
using game.ai.entity;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai:initFowExplorer", pure.assetdb.ScriptUsage.Any)]
    public class AIAct_InitFogExplorer : CpxAction
    {
        public float radius;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            // Status is set before the attach, so the node is already complete by the time the
            // explorer is added.
            ctx.status = pure.database.tree.CompStatus.COMPLETE;
            var model = input.GetEntity<IModelEntity>();
            model.Attach(new Aux_FogExplorer(radius));
        }

        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return pure.behavior.BehaviorStatus.Failure;
        }
    }
}
