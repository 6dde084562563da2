/*
 * Scene-tree action that tells the Lua side to run a collect for the host entity, by id, once on
 * start, then finishes at once with FAILURE and Failure from every update.
 */
using game.lua;
using pure.behavior;
using pure.database.tree;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree("scene:actCallGather")]
    public sealed class SceneAct_CallGather : SceneActBase
    {
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
             BridgeCallLua.Collect(input.host.id);
             GetContext<DefaultContext>(input).status = CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
