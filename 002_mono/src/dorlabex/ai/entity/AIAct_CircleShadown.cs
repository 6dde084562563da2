/*
 * A behavior-tree action that gives an entity a circle shadow built from the configured material
 * and radius. On start it marks its context complete and attaches a CircleShadowRenderer. Its
 * update always reports success.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;

namespace dorlabex.ai.entity {
    public class AIAct_CircleShadown : CpxAction {
        public string material;
        public float radius;
        
        protected override void OnStart(CpxInput input, CpxOutput output) {
            var entity = input.GetEntity<IModelEntity>();

            var context = GetContext<RpxZero>(input);
            context.status = CompStatus.COMPLETE;

            // The null check keeps repeated runs from stacking a second shadow renderer on the
            // same entity.
            if (entity.GetAttach<CircleShadowRenderer>() == null) {
                entity.Attach<CircleShadowRenderer>(new CircleShadowRenderer(material, radius));
            }
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output) {
            return BehaviorStatus.Success;
        }
    }
}
