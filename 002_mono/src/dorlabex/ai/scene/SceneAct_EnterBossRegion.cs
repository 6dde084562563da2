/*
 * Scene action that resolves the NPC instance id to its NpcPrefab_Dll component and reports that
 * component's id to the Lua field manager as a boss region being entered. OnStart does all the
 * work and completes the context, so OnUpdate returns Success.
 */
using dorlabex.ai.lua;
using game.ai.scenetree;
using game.mono.data.npc;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;

namespace dorlabex.ai.scene
{
    /// <summary>
    /// [玩家]进入副本区之后, 服务器发送触界协议.
    /// </summary>
    public sealed class SceneAct_EnterBossRegion : SceneActBase
    {
        /// <summary>
        /// Instance id of the NPC object; the region id sent to Lua is read from its component.
        /// </summary>
        public int npc;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);

            var comp = GameObjectUtils.InstanceIdToObject<NpcPrefab_Dll>(npc);
            var regionId = comp.id;
            BridgeLuaFieldManager.EnterBoss(regionId);

            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }
}
