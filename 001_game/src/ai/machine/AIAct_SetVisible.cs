/*
 * Shows or hides the entity by writing the configured flag to model.visible, completing within
 * OnStart.
 */
using game.ai.entity;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.animation;

namespace game.ai.machine
{
    //行为.设置可见
    [CpxAction("ai:setVisible")]
    public class AIAct_SetVisible : CpxAction
    {
        /// <summary>
        /// Written each time the action starts, even when the entity already has that visibility.
        /// </summary>
        public bool visible;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var model = input.GetEntity<IModelEntity>();
            model.visible = visible;
            
            var ctx = GetContext<RpxZero>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
