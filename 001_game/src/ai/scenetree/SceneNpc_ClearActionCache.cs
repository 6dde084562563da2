/*
 * Removes one cached action entry from the host's action collection, chosen by action type and
 * phase, and finishes on the same tick.
 */
using game.ai.entity;
using game.debug;
using game.lua;
using game.mono.area;
using game.mono.data;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.utils.debug;
using pure.utils.memory;

namespace game.ai.scenetree {
[TreeAttribute("scene:clearActionCache")]
public sealed class SceneNpc_ClearActionCache : SceneActBase {
    public ActionType mode;
    public ActionPhase phase;

    protected override void OnStart(SceneInput input, SceneOutput output) {
        input.host.actionCollection.RemoveCacheAt(mode, phase);
        // Status is marked complete straight away, and OnUpdate returns Success without reading
        // it.
        GetContext<DefaultContext>(input).status=CompStatus.COMPLETE;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
        return BehaviorStatus.Success;
    }
}

}
