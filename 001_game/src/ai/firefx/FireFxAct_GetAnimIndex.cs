/*
 * Fetches the animation index for the current fx source from the Lua skill bridge into
 * output.actionIndex. When ctrl.skill is 0, it skips the call and marks the run FAILURE, which
 * OnUpdate reports as Failure. Every other run reports Success.
 */
using game.lua;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.firefx
{
    [Tree("fx:get_anim_index", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_GetAnimIndex : FirefxAction
    {
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            if (input.ctrl.skill == 0)
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }
            output.actionIndex = BridgeSkillUtils.GetAnimIndex(input.host.id, input.fxSource);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            if (ctx.status != CompStatus.FAILURE) return BehaviorStatus.Success;
            return BehaviorStatus.Failure;
        }
    }
}
