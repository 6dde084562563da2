/*
 * Completes as soon as it starts: OnStart only prints and sets the per-input context to complete,
 * and every update returns success without reading that context.
 */
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.scene
{
    [CpxAction("sce:unlockSound")]
    public class SceneAct_UnlockSound : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            input.GetEntity<SceneEntity>().Print("SceneAct_UnlockSound OnStart");
            var ctx = GetContext<RpxZero>(input);
            ctx.status = CompStatus.COMPLETE;
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
