/*
 * Keeps the entity in manual operation by calling StartManual when the action starts and again on
 * every update.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("h:clientKeepManual", pure.assetdb.ScriptUsage.GameDefined)]
    public class ClientAct_KeepManual : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            ctx.status = CompStatus.RUNING;
            
            var model = input.GetEntity<IModelEntity>();
            model.operation.StartManual();
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var model = input.GetEntity<IModelEntity>();
            // Each update returns Success directly rather than the running status set in OnStart.
            model.operation.StartManual();
            return BehaviorStatus.Success;
        }
    }
}
