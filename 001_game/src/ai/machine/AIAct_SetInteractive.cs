/*
 * Sets the entity's interactive flag to the configured value and completes in OnStart, so the flag
 * remains on the entity after the action ends.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    /// <summary>
    /// 行为.互动标记
    /// </summary>
    [CpxAction("ai:setInteractive")]
    public class AIAct_SetInteractive : CpxAction
    {
        /// <summary>
        /// Copied to the entity as is; false clears the flag.
        /// </summary>
        public bool interactive;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var model = input.GetEntity<IModelEntity>();
            model.interactive = interactive;
            
            var ctx = GetContext<RpxZero>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
