/*
 * While the Vertigo buff is active, stops the entity's running animation on entry and does nothing
 * per update. On exit it resets only the animator's Block parameter to None; IsRunning is left
 * false until other code sets it.
 */
using game.ai.entity;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.utils.animation;

namespace game.ai.machine
{
    /// <summary>
    /// vertigo bom
    /// </summary>
    [CpxAction("ai:buffvertigo")]
    public class AIAct_BuffVertigo : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Start(input);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Tick(input);

            return ctx.status.Get();
        }

        sealed class Context : RpxBuffContext
        {
            protected override BuffControlMode buffMode => BuffControlMode.Vertigo;

            protected override void OnBuffEnter()
            {
                new AnimatorSetJob()
                    .SetBool(model, AnimatorType.IsRunning, false);
            }

            /// <summary>
            /// Empty: the effect comes only from the entry and exit animator changes.
            /// </summary>
            protected override void UpdateBuff(double now)
            {
            }

            protected override void OnBuffExit()
            {
                new AnimatorSetJob()
                    .SetInt(model, AnimatorType.Block, (int)AnimatorBlockType.None);
            }
        }
    }
}
