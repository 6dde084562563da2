/*
 * Pushes the host from its position toward a point at a random distance and angle, and drives the
 * motion with a PushWallRunner kept in the node's context. The runner is also given the node's
 * wallWidth and pushPower. OnStart computes the destination, may scale its distance by a buff
 * property, configures the runner and enters it at input.now. OnUpdate ticks the runner with the
 * input's time scale until it is done, then exits it. Context cleanup exits it as well, in case
 * the node stops early.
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
    [Tree("fx:move_collide", ScriptUsage.FireFx)]
    public class FireFxAct_MoveCollide : FirefxAction
    {
        /// <summary>
        /// Per-input state fetched through GetContext(input); Clean exits the runner so an
        /// interrupted push does not leave it entered.
        /// </summary>
        class Context : BTContext
        {
            internal readonly PushWallRunner runner = new PushWallRunner();
            protected override void Clean()
            {
                base.Clean();
                runner.Exit();
            }
        }
        public float duration;
        public TimeScaleType durationScaleType;
        public Vector2 range;
        /// <summary>
        /// Defaults to (0, 0), so unless set the push heads straight along the host's orientation.
        /// </summary>
        public Vector2 angles = new Vector2(0f, 0f);

        public BuffPropertySource source;

        public float wallWidth;

        public float pushPower;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            var host = input.host;
            Vector3 o = host.position;
            // With range (1, 5) and a nextRandom draw of 0.5 the base distance is 3.
            var distance = Mathf.Lerp(range.x, range.y, host.nextRandom);
            float evevation;
            Vector3 dst;

            if ((source & BuffPropertySource.Buff) != 0)
            {
                float factor = input.fxSource.getBuffProperty((int)BuffProperty.MoveDistanceAdd);
                // The MoveDistanceAdd buff adds a fractional bonus: a factor of 1 doubles the distance.
                distance *= 1f + factor;
            }

            // A second random draw picks the angle within angles, which is then added to the
            // host's orientation.
            evevation = Mathf.Lerp(angles.x, angles.y, host.nextRandom) + host.orientation;
            dst = o + VectorMath.Rotate(Vector3.forward, evevation) * distance;

            // All configuration, including push power and wall width, must come before Enter
            // starts the run at input.now.
            context.runner.SetEntity(host).SetPosition(o, dst).SetPotentialTargets(input.potentialTargets).SetTime(duration, durationScaleType).SetPushPower(pushPower).SetWallWidth(wallWidth).Enter(input.now);

            // If the runner is done straight after Enter, the node finishes in OnStart and
            // OnUpdate has nothing to tick.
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
                // Ticking with input.GetTimeScale keeps the push in step with the input's time
                // scale.
                context.runner.Tick(input.now, input.GetTimeScale());

                if (context.runner.isDone)
                {
                    context.runner.Exit();
                    context.status = CompStatus.COMPLETE;
                }
            }
            // Any status other than RUNING is reported as Success.
            return context.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }
}
