/*
 * Makes the entity running this action the scene camera's follow target and completes at once;
 * update reports Failure on every call.
 */
using pure.behavior;
using pure.stateMachine;
using pure.stateMachine.machine;
using game.manager;
using game.ai.entity;
using pure.database.tree;

namespace game.ai.machine
{
    [CpxAction("aiInitCamFollow",  pure.assetdb.ScriptUsage.Any)]
    public class AIAct_InitCameraFollow : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            // Overwrites any earlier follow target, so the last entity to run this action wins.
            SceneCenter.followTarget = input.GetEntity<IModelEntity>();
            ctx.status = CompStatus.COMPLETE;
        }

        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
