/*
 * Tests the entity's terrain flags once at start and replays that result on every update.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("h:clientTerrainCheck", pure.assetdb.ScriptUsage.GameDefined)]
    public class ClientAct_TerrainCheck : CpxAction
    {
        public TerrainLayer mode;
        public bool value;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var model = input.GetEntity<IModelEntity>();
            // Any shared bit counts as a match: with mode covering two layers and the entity on
            // one of them, ok is true. The action completes when ok equals value and fails
            // otherwise.
            var ok = (model.terrain & mode) != 0;
            var ctx = GetContext<RpxZero>(input);
            ctx.status = ok == value ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            return ctx.status.Get();
        }
    }
}
