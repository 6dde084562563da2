/*
 * Scene-tree action that resolves a region by instance id, tells Lua the host entered it, and
 * settles a matching go-to-region task. A missing region makes the action fail instead.
 */
using game.lua;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree("scene:actEnterArea")]
    public sealed class SceneAct_EnterArea : SceneActBase
    {
        public int region;

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext> (input);
            var re = pure.utils.memory.GameObjectUtils.InstanceIdToObject<Region_Dll> (region);
            if (re)
            {
                BridgeCallLua.EnterRegion (re.id, re.flyIcon);
                ctx.status = CompStatus.COMPLETE;

                // Only the task at the head of the host task manager is checked; it is
                // accomplished and removed when its regionId equals this region's id.
                var task = machine.HostTaskManager.Peek<machine.HostTask_GoRegion> ();
                if (task != null && task.regionId == re.id)
                {
                    task.Accomplish ();
                    machine.HostTaskManager.Remove (task);
                }
            }
            else
            {
                ctx.status = CompStatus.FAILURE;
            }
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext> (input);
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }
}
