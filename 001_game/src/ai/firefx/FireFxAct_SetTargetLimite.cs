/*
 * Writes a hit-target cap to input.maxHit. The cap is count when the Self flag is set, plus the
 * truncated MaxHitTarget buff property when the Buff flag is set. The node completes at once.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [Tree("fx:set_target_limite", ScriptUsage.FireFx)]
    public sealed class FireFxAct_SetTargetLimite : FirefxAction
    {
        public BuffPropertySource source;
        public int count;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);

            // With neither flag the cap is 0; with only Buff it is the truncated buff value alone.
            int final = 0;
            if ((source & BuffPropertySource.Self) != 0)
            {
                final = count;
            }
            if ((source & BuffPropertySource.Buff) != 0)
            {
                // The MaxHitTarget buff property is truncated to int and added, e.g. count 3 plus
                // 1.7 gives 4.
                final += (int)input.fxSource.getBuffProperty((int)BuffProperty.MaxHitTarget);
            }
            // This always overwrites any earlier maxHit on the input, whatever the flags.
            input.maxHit = final;
            context.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
