/*
 * Asks the Lua skill bridge to build the next attack for the configured skillId on the host. The
 * attack is queued in attackCollection only if the bridge succeeds, and the node completes in
 * OnStart either way.
 */
using game.ai.machine.vo;
using game.lua;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.firefx
{
    [Tree("fx:fire_skill", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_FireSkill : FirefxAction
    {
        public int skillId;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            if (BridgeSkillUtils.CreateNextVO(input.host.id, skillId, out var vo))
            {
                input.host.attackCollection.Add(vo);
            }

            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
