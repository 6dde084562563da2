/*
 * Empties the input's target list and completes at once. The status is set before the clear, and
 * OnUpdate always reports Success.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.firefx
{
    [Tree("fx:clear_target", ScriptUsage.ScriptableObject)]
    public sealed class FireFxAct_ClearTargets : FirefxAction
    {
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
            input.targets.Clear();
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
