/*
 * Behavior-tree fire action that sets the fly text style for a phase on the controller's attack
 * source, using the configured prefab name, and then reports Success on every update without
 * further work.
 */
using pure.behavior;
using pure.assetdb;
using pure.database.tree;
using UnityEngine;

namespace game.ai.firefx
{
    [Tree("fx:setflytext", ScriptUsage.Fire)]
    public sealed class FireFxHit_SetFlyText : FirefxAction
    {
        public int    phase;
        public string prefab;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            input.ctrl.fxSource.setStyle(phase, prefab);

            var context = GetContext<DefaultContext>(input);
            context.status = CompStatus.FAILURE; // 做了掉落了才设为成功吧
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
