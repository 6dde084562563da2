/*
 * Holds the action running until the scene center has a follow target. It checks once at start and
 * then on each update while still running, and if the target already exists at start the action
 * completes immediately.
 */
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.scene
{
    [CpxAction("sce:wait_character")]
    public class SceneAct_WaitCharacter : CpxAction
    {
        private static bool finish => game.manager.SceneCenter.followTarget != null;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            input.GetEntity<SceneEntity>().Print("SceneAct_WaitCharacter OnStart");
            var ctx = GetContext<RpxZero>(input);
            ctx.status = finish ? CompStatus.COMPLETE : CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            // Once complete, the status stays complete even if the target later becomes null.
            if(ctx.status == CompStatus.RUNING)
            {
                ctx.status = finish ? CompStatus.COMPLETE : CompStatus.RUNING;
            }
            return ctx.status.Get();
        }
    }
}
