/*
 * Sets an extra skill cooldown of duration on the controller's vo source through BridgeSkillUtils,
 * and skips the call when there is no vo. Status is set to COMPLETE before the call, so the node
 * succeeds either way.
 */
using game.ai.entity;
using game.ai.machine.vo;
using game.lua;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [Tree("fx:set_skill_extra_cd", ScriptUsage.Client)]
    public sealed class FireFxAct_SetSkillExtraCD : FirefxAction
    {
        public float duration;
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
            var vo = input.ctrl.vo;
            if (vo != null)
            {
                BridgeSkillUtils.SetExtraSkillCD(vo.source, duration);
            }
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
