/*
 * Scene action that resolves the region instance id to its Region_Dll component and reports the
 * player entering that region to the Lua field manager. If the task returned by
 * HostTaskManager.Peek is a go-to-region task for the same region, it is accomplished and removed.
 * A region that cannot be resolved sets the status to failure, so OnUpdate returns Failure.
 */
using dorlabex.ai.lua;
using game.ai.scenetree;
using game.manager;
using game.mono.data.npc;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;

namespace dorlabex.ai.scene
{
    /// <summary>
    /// [玩家]进入副本区之后, 服务器发送触界协议.
    /// </summary>
    public sealed class SceneAct_PlayerEnterRegion : SceneActBase
    {
        /// <summary>
        /// Instance id of the region object; the id sent to Lua comes from its component.
        /// </summary>
        public int region;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);

            var regionComp = GameObjectUtils.InstanceIdToObject<Region_Dll>(region);
            if(regionComp != null)
            {
                BridgeLuaFieldManager.PlayerEnterRegion(regionComp.id);
                ctx.status = CompStatus.COMPLETE;

                // Only the task returned by Peek is checked; a matching task further back is left
                // as it is.
                var t = game.ai.machine.HostTaskManager.Peek<game.ai.machine.HostTask_GoRegion>();
                if(t != null && t.regionId == regionComp.id)
                {
                    t.Accomplish();
                    game.ai.machine.HostTaskManager.Remove(t);
                }
            }
            else
            {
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
