/*
 * Switches the entity's action mode to the configured value and completes within OnStart, before
 * any update runs.
 */
using game.ai.entity;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    //行为.设置模式
    [CpxAction("ai:setMode")]
    public class AIAct_SetMode : CpxAction
    {
        /// <summary>
        /// Assigned directly to model.mode with no check against the current mode.
        /// </summary>
        public ActionMode mode;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            ctx.status = CompStatus.COMPLETE;

            var model = input.GetEntity<IModelEntity>();
            model.mode = mode;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
