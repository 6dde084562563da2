/*
 * Completes during start without changing the entity, and update reports Failure on every call.
 */
using game.ai.entity;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai:initPathDash",  pure.assetdb.ScriptUsage.Any)]
    public class AIAct_InitPathDash : CpxAction
    {
        public string midePrefab;
        public string endPrefab;
        public float distance;
        public float retryInterval;
        public float retryThreshold;
        public float retryAnge;
        public float arriveDistance;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            ctx.status = pure.database.tree.CompStatus.COMPLETE;
        }
        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return pure.behavior.BehaviorStatus.Failure;
        }
    }
}
