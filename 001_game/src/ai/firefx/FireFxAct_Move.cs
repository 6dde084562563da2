/*
 * Moves the host from where it stands to a point at a random distance and angle, and hands the
 * motion to a RushRunner kept in the node's context. OnStart picks the distance from range and the
 * heading from angles plus the host's orientation. It may scale the distance by a buff property,
 * then configures the runner and enters it at input.now. OnUpdate ticks the runner with the
 * input's time scale until it reports done, and then exits it. Clean also exits the runner, so a
 * node torn down mid-move still shuts it down.
 */
using game.ai.runner;
using game.physic;
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using UnityEngine;
using pure.database.tree;
using pure.utils.timeScale;
using pure.utils.tween;
using pure.ticker;
using pure.utils.mathTools;

namespace game.ai.firefx
{
    /**
    * 脉冲、击退
    **/
    [Tree("fx:move", ScriptUsage.FireFx)]
    public sealed class FireFxAct_Move : FirefxAction
    {
        /// <summary>
        /// Per-input state fetched through GetContext(input), holding the runner for that input's
        /// move.
        /// </summary>
        class Context : BTContext
        {
            internal readonly RushRunner runner = new RushRunner();
            protected override void Clean()
            {
                base.Clean();
                runner.Exit();
            }
        }

        public float duration;
        public TimeScaleType durationScaleType;
        public EaseType ease;
        public Vector2 range;
        public Vector2 angles;
        public int collideBuffId = 0;
        public RushRunner.Mode mode;

        public BuffPropertySource source;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            var host = input.host;
            Vector3 o = host.position;
            // Distance and angle each take their own nextRandom draw; with range (2, 6) and a draw
            // of 0.25 the distance is 3.
            var distance = Mathf.Lerp(range.x, range.y, host.nextRandom);
            float evevation;
            Vector3 dst;

            if ((source & BuffPropertySource.Buff) != 0)
            {
                float factor = input.fxSource.getBuffProperty((int)BuffProperty.MoveDistanceAdd);
                // The MoveDistanceAdd buff property scales the distance as a fraction, so a factor of
                // 0.5 turns 3 into 4.5.
                distance *= 1f + factor;
            }

            // The angle offset is relative to the host's facing: angles (-30, 30), a draw of 0.5
            // and orientation 90 give a heading of 90.
            evevation = Mathf.Lerp(angles.x, angles.y, host.nextRandom) + host.orientation;
            dst = o + VectorMath.Rotate(Vector3.forward, evevation) * distance;

            // Every setter must run before Enter, which starts the move at input.now;
            // collideBuffId and mode go to the runner for the targets it meets.
            context.runner.SetEntity(host).SetBuff(collideBuffId).SetPosition(o, dst).SetPotentialTargets(input.potentialTargets).SetCollide(mode).SetTime(duration, durationScaleType).Enter(input.now);

            // The runner can already be done right after Enter, so the node completes here and
            // OnUpdate never ticks it.
            if (context.runner.isDone)
            {
                context.runner.Exit();
                context.status = CompStatus.COMPLETE;
            }
            else
                context.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                // The scale from input.GetTimeScale lets the move slow down or speed up with the
                // input's time.
                context.runner.Tick(input.now, input.GetTimeScale());

                if (context.runner.isDone)
                {
                    context.runner.Exit();
                    context.status = CompStatus.COMPLETE;
                }
            }
            // Only RUNING maps to Running; COMPLETE, or any other status, reports Success.
            return context.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }
}
