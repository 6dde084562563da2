/*
 * Pins the entity's current position as its auto-fight centre, completes at once, and does nothing
 * more for entities that are not an IModelEntity.
 */
using game.ai.entity;
using game.lua;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace dorlabex.ai.entity
{
    
    public class ClientAct_AutoPingCenter : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            
            var cxt = GetContext<RpxZero>(input);
            cxt.status = CompStatus.COMPLETE;
            if (!(input.entity is IModelEntity e)) return;

            // A local copy is needed because a property cannot be passed by ref.
            var pos = e.position;
            BrigeAutoFight.SetAutoCenter(e, ref pos);
            
        }
        
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            // Success is returned on every update, whatever the context status.
            return BehaviorStatus.Success;
        }
    }
}
