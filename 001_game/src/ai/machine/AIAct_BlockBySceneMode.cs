/*
 * Behavior-tree action that holds the tree in RUNING while SceneManager.specialMode shares any
 * flag with `mode`, and completes once none overlap. The check also runs in OnStart, so with no
 * overlap it completes at once. Once complete, it is not checked again.
 */
using game.ai.entity;
using game.scene;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai:blockBySceneMode")]
    public class AIAct_BlockBySceneMode : CpxAction
    {
        public SceneSpecialMode mode;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            IBTContext context = GetContext<RpxZero>(input);

            context.status = CompStatus.RUNING;

            internal_update(context);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            IBTContext context = GetContext<RpxZero>(input);

            if (context.status == CompStatus.RUNING)
            {
                internal_update(context);
            }

            return context.status.Get();
        }

        /// <summary>
        /// Bitwise overlap test; if `mode` is zero, the result is always zero and the action
        /// completes on its first check.
        /// </summary>
        void internal_update(IBTContext ctx)
        {
            if ((SceneManager.specialMode & mode) == 0)
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }
    }
}
