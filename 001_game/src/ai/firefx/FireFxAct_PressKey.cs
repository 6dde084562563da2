/*
 * Waits until the host holds the key in the given slot or, when duration is positive, until the
 * elapsed time under timeScaleType exceeds duration. OnStart resets the timer, and OnUpdate
 * advances it through input.TimeUp and tests both conditions on each call.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [Tree("fx:press_key", ScriptUsage.Client)]
    public sealed class FireFxAct_PressKey : FirefxAction
    {
        class Context : BTContext
        {
            /// <summary>
            /// prevTime and passTime are the running state that input.TimeUp updates by reference.
            /// </summary>
            internal double prevTime;
            internal double passTime;
        }
        public int slot;
        public TimeScaleType timeScaleType;
        public float duration;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.prevTime = input.now;
            ctx.passTime = 0;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                input.TimeUp(timeScaleType, duration, ref ctx.prevTime, ref ctx.passTime);
                // && binds tighter than ||. So with duration 0 or less only the key hold ends the
                // wait, while duration 2 and passTime 2.1 complete even without the key.
                if (duration > 0 && ctx.passTime > duration || machine.vo.KeyHold.IsHold(input.host, slot))
                    ctx.status = CompStatus.COMPLETE;
            }
            return ctx.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }
}
