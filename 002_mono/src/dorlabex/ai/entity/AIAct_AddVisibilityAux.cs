/*
 * A behavior-tree action that finishes in one pass. On start it marks its RpxZero context complete
 * and attaches a new Aux_Visibility holding this action's setting to the entity. Its update always
 * reports success.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;

namespace dorlabex.ai.entity {
    public class AIAct_AddVisibilityAux : CpxAction {
        public VisibleSetting setting;
        protected override void OnStart(CpxInput input, CpxOutput output) {
            var entity = input.GetEntity<IModelEntity>();

            var context = GetContext<RpxZero>(input);
            context.status = CompStatus.COMPLETE;

            // Attaches a fresh instance every time, carrying the configured setting.
            entity.Attach<Aux_Visibility>(new Aux_Visibility { setting = setting });
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output) {
            return BehaviorStatus.Success;
        }
    }
}
