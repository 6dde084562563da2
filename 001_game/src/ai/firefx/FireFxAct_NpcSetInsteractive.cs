/*
 * Copies the node's interactive and visible flags onto the host and completes within OnStart, so
 * OnUpdate only ever reports Success.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [Tree("fx:npc_set_interactive", ScriptUsage.FireFx)]
    public sealed class FireFxAct_NpcSetInsteractive : FirefxAction
    {
        public bool interactive;
        public bool visible;
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            input.host.interactive = interactive;
            input.host.visible = visible;
            // Marking the context complete here means the node takes no further frames.
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
