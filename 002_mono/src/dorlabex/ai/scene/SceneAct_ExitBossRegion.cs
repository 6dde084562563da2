/*
 * Scene action that resolves the NPC instance id to its NpcPrefab_Dll component and reports that
 * component's id to the Lua field manager as a boss region being left. OnStart does the work and
 * completes the context, so OnUpdate returns Success.
 */
using dorlabex.ai.lua;
using game.ai.scenetree;
using game.mono.data.npc;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;

namespace dorlabex.ai.scene
{
    public sealed class SceneAct_ExitBossRegion : SceneActBase
    {
        /// <summary>
        /// Instance id of the NPC object, not the region id itself.
        /// </summary>
        public int npc;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);

            var comp = GameObjectUtils.InstanceIdToObject<NpcPrefab_Dll>(npc);
            var regionId = comp.id;
            BridgeLuaFieldManager.ExitBoss(regionId);

            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }
}
