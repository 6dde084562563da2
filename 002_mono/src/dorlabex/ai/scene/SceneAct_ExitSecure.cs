/*
 * Scene action that tells the Lua field manager the secure area was left. OnStart makes the call
 * and completes the context in the same step, so OnUpdate returns Success; any other status would
 * map to Failure rather than Running.
 */
using dorlabex.ai.lua;
using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;

namespace dorlabex.ai.scene
{
    public sealed class SceneAct_ExitSecure : SceneActBase
    {
        public int region;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);

            BridgeLuaFieldManager.ExitSecure();

            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }
}
