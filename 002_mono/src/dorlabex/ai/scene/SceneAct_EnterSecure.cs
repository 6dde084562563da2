/*
 * Scene action that tells the Lua field manager the secure area was entered. OnStart makes the
 * call and completes the context, so OnUpdate returns Success; any status other than complete maps
 * to Failure, never Running.
 */
using dorlabex.ai.lua;
using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;

namespace dorlabex.ai.scene
{
    public sealed class SceneAct_EnterSecure : SceneActBase
    {
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);

            BridgeLuaFieldManager.EnterSecure();

            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }
}
