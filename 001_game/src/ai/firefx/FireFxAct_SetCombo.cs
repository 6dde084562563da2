/*
 * Calls BridgeSkillUtils.SetCombo once in OnStart with the host id, slot and combos, and records
 * the boolean result as COMPLETE or FAILURE. OnUpdate turns that status into Success or Failure.
 */
using game.ai.machine.vo;
using game.lua;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [Tree("fx:set_combo", ScriptUsage.Client)]
    public sealed class FireFxAct_SetCombo : FirefxAction
    {
        public int slot;
        public ComboVO[] combos;
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);

            context.status = BridgeSkillUtils.SetCombo(input.host.id, slot, combos) ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);

            // Any status other than COMPLETE, including FAILURE, reports Failure.
            return context.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }
}
