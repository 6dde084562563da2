/*
 * Asks the Lua side to teleport the host randomly, using moduleId, and completes at once.
 */
using game.lua;
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:randomTeleport")]
    public sealed class SceneAct_RandomTeleport : SceneActBase
    {
        public int moduleId;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            // The call passes only the host's id and moduleId, and the action completes without
            // waiting for any result.
            BridgeCallLua.RandomTeleport(input.host.id, moduleId);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }
}
