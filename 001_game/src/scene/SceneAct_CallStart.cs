/*
 * A scene action that runs the Lua levelLoaded action and SceneManager.CallSceneStart, then sends
 * the start notification through the bridge. It completes in OnStart, and OnUpdate always reports
 * Success.
 */
using pure.behavior;
using pure.stateMachine.machine;

namespace game.scene
{
    [CpxAction("sce:start")]
    public class SceneAct_CallStart : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            input.GetEntity<SceneEntity>().Print("SceneAct_CallStart OnStart");
            // The null-conditional skips the call when no Lua levelLoaded handler is set.
            pure.lua.LuaManager.levelLoaded?.Action();
            SceneManager.CallSceneStart();
            game.lua.BridgeNotify.NotifyStart();
            GetContext<RpxZero>(input).status = pure.database.tree.CompStatus.COMPLETE;
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
