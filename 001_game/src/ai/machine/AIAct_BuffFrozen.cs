/*
 * While the Frozen buff is active, freezes the entity's animation. OnBuffEnter sets the animator
 * speed to 0. OnBuffExit restores speed 1 and resets the Block parameter to None. Nothing happens
 * per update.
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
    /// frozzen bom
    /// </summary>
    [CpxAction("ai:bufffrozen")]
    public class AIAct_BuffFrozen : CpxAction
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
            protected override BuffControlMode buffMode => BuffControlMode.Frozen;

            protected override void OnBuffEnter()
            {
                new AnimatorSpeedJob()
                    .Call(model, 0);
            }

            /// <summary>
            /// Empty: the frozen animator state set on entry holds until the buff exits.
            /// </summary>
            protected override void UpdateBuff(double now)
            {
            }

            protected override void OnBuffExit()
            {
                new AnimatorSpeedJob()
                    .Call(model, 1);
                // Besides restoring the speed, the exit clears any Block state so the animator
                // leaves the frozen pose.
                new AnimatorSetJob()
                    .SetInt(model, AnimatorType.Block, (int)AnimatorBlockType.None);
            }
        }
    }
}
