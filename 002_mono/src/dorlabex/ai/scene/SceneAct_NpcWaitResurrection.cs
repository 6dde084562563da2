/*
 * A scene-tree action that completes at once. Start marks the default context complete, so update
 * returns Success. Failure is returned only if the context is in some other state when update
 * runs.
 */
using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;

namespace dorlabex.ai.scene {
    /// <summary>
    /// NPC复活
    /// </summary>
    public sealed class SceneAct_NpcWaitResurrection : SceneActBase {
        protected override void OnStart(SceneInput input, SceneOutput output) {
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }
        
        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
            if (GetContext<DefaultContext>(input).status == CompStatus.COMPLETE) {
                return BehaviorStatus.Success;
            } 

            return BehaviorStatus.Failure;
        }
    }
}
