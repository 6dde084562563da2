/*
 * Keeps the host's attack queue locked while the key on slot stays held, and records how long it
 * was held. OnStart locks attackCollection and starts the clock. Each OnUpdate advances passTime
 * through TimeUp. The hold ends when the key is released or, with a positive duration, when
 * passTime exceeds it. At that point the held time is added to input.keyholds for slot, and the
 * queue is unlocked.
 */
using game.ai.machine.vo;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [TreeAttribute("fx:hold_key", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_HoldKey : FirefxAction
    {
        public int slot;
        public TimeScaleType timeScaleType;
        public float duration;

        #region Nested type: Context

        sealed class Context : BTContext
        {
            internal double prevTime;
            internal double passTime;
        }

        #endregion

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.prevTime = input.now;
            ctx.passTime = 0;
            ctx.status = CompStatus.RUNING;
            input.host.attackCollection.Lock();
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                input.TimeUp(timeScaleType, duration, ref ctx.prevTime, ref ctx.passTime);
                // && binds tighter than ||, so with a duration of 0 or less only releasing the key
                // ends the hold.
                if (duration > 0 && ctx.passTime > duration || !KeyHold.IsHold(input.host, slot))
                {
                    // Near-zero holds are not recorded, for example a release detected on the very
                    // first update.
                    if (ctx.passTime > 0.0001f)
                    {
                        input.keyholds.Add(slot, (float)ctx.passTime);
                    }

                    // Unlock pairs with the Lock in OnStart; it runs here when the hold ends, or in
                    // OnStop when the tree stops the node mid-hold.
                    input.host.attackCollection.Unlock();
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            if (ctx.status != CompStatus.RUNING)
                return BehaviorStatus.Success;
            return BehaviorStatus.Running;
        }

        protected override void OnStop(FireFxInput input, FireFxOutput output)
        {
            // A COMPLETE status means OnUpdate has already unlocked, so this RUNING check prevents
            // a second Unlock.
            if (GetStatus(input) == CompStatus.RUNING)
                input.host.attackCollection.Unlock();
        }
    }
}
