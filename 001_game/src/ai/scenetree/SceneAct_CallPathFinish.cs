/*
 * Scene-tree action that reports a finished path to the Lua side. On start it resolves path as a
 * Unity instance id to a PathWayPoint_Dll and passes that waypoint's own id with the host id; if
 * the object is gone it only logs an error. Either way it finishes at once.
 */
using game.lua;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree("scene:actCallFinishPath")]
    public sealed class SceneAct_CallPathFinish : SceneActBase
    {
        public int path;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var pathway = GameObjectUtils.InstanceIdToObject<PathWayPoint_Dll>(path);
            if (pathway)
            {
                BridgeCallLua.PathFinish(input.host.id, pathway.id);
            }
            else
            {
                GlobalLogger.Error($"CallPathFinish:path{path} lost"); 
            }
            GetContext<DefaultContext>(input).status = CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
