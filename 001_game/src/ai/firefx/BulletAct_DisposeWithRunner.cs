/*
 * Keeps the bullet's action running for a scaled duration. While the action runs, if the owning
 * controller has been disposed, the bullet is flagged to dispose. The action succeeds once the
 * duration has elapsed.
 */
#pragma warning disable 0108


using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.stateMachine;
using pure.utils.timeScale;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fbx:disposeWithRunner", ScriptUsage.NIL)]
    public class BulletAct_DisposeWithRunner : BulletAction
    {
        public float duration;
        public TimeScaleType durationScaleType;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            // prevTime and passTime feed TimeUp by ref, so the timer starts counting from this
            // moment.
            ctx.prevTime = input.now;
            ctx.passTime = 0;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            Context context = GetContext<Context>(input);
            
            if (context.status == CompStatus.RUNING)
            {
                // The controller check runs before the timer check, so it also happens on the
                // update where the duration runs out.
                if (input.ctrl.isDisposed)
                {
                    // This only flags the bullet. The action itself keeps running until its timer
                    // finishes.
                    input.bullet.MarkWillDispose();
                }

                if (input.TimeUp(durationScaleType, duration, ref context.prevTime, ref context.passTime))
                {
                    context.status = CompStatus.COMPLETE;
                }
            }

            if (context.status == CompStatus.RUNING)
            {
                if (input.TimeUp(durationScaleType, duration, ref context.prevTime, ref context.passTime))
                {
                    context.status = CompStatus.COMPLETE;
                }
            }
            return context.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        class Context : BTContext
        {
            internal double prevTime;
            internal double passTime;
        }
    }
}
