/*
 * A scene-tree action that only finishes: start marks its default context complete, and every
 * update returns Success.
 */
using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;

namespace dorlabex.ai.scene {
    public sealed class SceneNpc_TombStone : SceneActBase {
        public string prefab;
        public float  duration;
        
        protected override void OnStart(SceneInput input, SceneOutput output) {
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }
        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
            return BehaviorStatus.Success;
        }
    }
}
