/*
 * Scene action that resolves the region instance id to its Region_Dll component and reports the
 * player leaving that region to the Lua field manager. OnStart decides the outcome: complete when
 * the region is found, failure otherwise.
 */
using dorlabex.ai.lua;
using game.ai.scenetree;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;

namespace dorlabex.ai.scene
{
    public sealed class SceneAct_PlayerExitRegion : SceneActBase
    {
        public int region;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);

            var regionComp = GameObjectUtils.InstanceIdToObject<Region_Dll>(region);
            if (regionComp != null)
            {
               BridgeLuaFieldManager.PlayerExitRegion(regionComp.id);
               ctx.status = CompStatus.COMPLETE;
            }
            else
            {
                // An unresolved instance id skips the Lua call, and OnUpdate returns Failure.
                ctx.status = CompStatus.FAILURE;
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }
}
