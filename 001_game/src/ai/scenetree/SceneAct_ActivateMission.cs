/*
 * Scene-tree action that asks the Lua side to activate mission missionId once, when it starts,
 * then finishes at once: the context is set to FAILURE and OnUpdate always reports Failure.
 */
using game.lua;
using pure.behavior;
using pure.database.tree;
using pure.utils.debug;

namespace game.ai.scenetree
{
    [Tree("scene:actCallActiveMission")]
    public sealed class SceneAct_ActivateMission : SceneActBase
    {
        public int missionId;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            BridgeCallLua.ActivateMission(missionId);
            GetContext<Context>(input).status = CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Failure;
        }

        private class Context : BTContext
        {
        }
    }
}
