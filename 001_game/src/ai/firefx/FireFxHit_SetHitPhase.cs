/*
 * Behavior-tree fire action that writes the configured hit phase into output.hitPhase in OnStart,
 * replacing any earlier value there, and then reports Success on every update.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using game.ai.entity;
using game.mono.data;
using pure.stateMachine;

namespace game.ai.firefx
{
    [Tree("fx:set_hit_phase", ScriptUsage.Fire)]
    public sealed class FireFxHit_SetHitPhase : FirefxAction
    {
        public SkillHitPhase phase;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);
            context.status = CompStatus.FAILURE; // 做了掉落了才设为成功吧
            output.hitPhase = phase;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
