/*
 * Clears the skill cooldown on one configured slot of the host through the Lua skill bridge,
 * passing mode as its integer value. The node finishes inside OnStart, so every later update
 * reports Success.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.firefx
{
    [Tree("fx:clear_cd_on_slot", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_ClearCdOnSlot : FirefxAction
    {
        public int slot;
        public SlotCdClearMode mode;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            lua.BridgeSkillUtils.ClearSkillCdOnSlot(input.host.id, slot, (int)mode);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
