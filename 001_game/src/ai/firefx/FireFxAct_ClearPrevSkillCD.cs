/*
 * Clears the cooldown of the source skill of the host's previous attack. It does so only when that
 * previous attack exists and carries cdClearFlag, the flag FireFxAct_MarkCDClearFlag writes on
 * ctrl.vo. The node completes in OnStart either way.
 */
using game.ai.machine.vo;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.firefx
{
    [Tree("fx:clear_prev_skill_cd", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_ClearPrevSkillCD : FirefxAction
    {
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            var vo = input.ctrl.vo;
            var attackVO = vo.prev != null && vo.prev.cdClearFlag ? vo.prev : null;
            if (attackVO != null)
            {
                lua.BridgeSkillUtils.ClearSkillCd(input.host.id, attackVO.source);
            }
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
