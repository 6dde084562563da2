/*
 * Writes clearable into ctrl.vo.cdClearFlag and completes at once. FireFxAct_ClearPrevSkillCD
 * reads that flag through vo.prev to decide whether to clear the previous attack's cooldown.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.firefx
{
    [Tree("fx:mark_cd_clear_flag", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_MarkCDClearFlag : FirefxAction
    {
        public bool clearable;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            input.ctrl.vo.cdClearFlag = clearable;
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
