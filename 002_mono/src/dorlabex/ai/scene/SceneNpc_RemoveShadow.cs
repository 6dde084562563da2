/*
 * A scene-tree action that detaches every CircleShadowRenderer from the host on start, then marks
 * its default context complete. Its update always reports success.
 */
using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;

namespace dorlabex.ai.scene {
    public sealed class SceneNpc_RemoveShadow : SceneActBase {
        protected override void OnStart(SceneInput input, SceneOutput output) {
            input.host.DetachAll<ai.entity.CircleShadowRenderer>();
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }
        
        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
            return BehaviorStatus.Success;
        }
    }

}
