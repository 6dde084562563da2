/*
 * Moves the host in a steering-based chase toward its current target, or toward a fixed point when
 * it has none. OnStart fills a per-run Context with the host position, a randomized start velocity
 * and a deadline. Each OnUpdate moves that simulated position forward by the elapsed scaled time
 * through seek, then pushes it to the host with MoveTo. The run ends when the simulated position
 * comes within arriveThreshhold of the goal, or when the deadline passes.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using pure.utils.timeScale;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fx:chase_move", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_ChaseMove : FirefxAction
    {
        public Vector3 velocityOffset;
        public Vector3 velocityMax;
        public Vector3 velocityMin;
        public float speed;
        public float maxSpeed;
        public float maxForce;
        public float arriveThreshhold;
        public float mass;
        public float maxDuration;

        public OrientMode orientMode;

        #region Nested type: Context

        /// <summary>
        /// Per-run state. position is the simulated position that is fed to the host; it is read
        /// from the host only once, in OnStart.
        /// </summary>
        sealed class Context : BTContext
        {
            #region Context

            internal Vector3 velocity = Vector3.zero;
            internal Vector3 steeringForce = Vector3.zero;
            internal Vector3 position;

            internal double prevTime;
            internal double dueTime;

            internal IModelEntity target;
            internal Vector3 targetPosition;

            protected override void Clean()
            {
                base.Clean();
                velocity = Vector3.zero;
                steeringForce = Vector3.zero;
                position = Vector3.zero;
                prevTime = 0;
                dueTime = 0;
                target = null;
            }

            internal Vector3 GetPosition()
            {
                // Follows the live target while it exists and is active. Otherwise it falls back
                // to the point captured in OnStart, so a target that becomes inactive mid-chase
                // leaves the goal where that target stood at the start.
                return target != null && target.active ? target.position : targetPosition;
            }

            #endregion
        }

        #endregion

        public TimeScaleType speedScaleType;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            var host = input.host;
            ctx.position = host.position;
            // Vector3.Lerp clamps t to 0..1. For example, velocityMin (0,0,0), velocityMax
            // (10,0,0), nextRandom 0.3 and velocityOffset (0,2,0) give a start velocity of
            // (3,2,0).
            var velocity = Vector3.Lerp(velocityMin, velocityMax, input.host.nextRandom);
            velocity += velocityOffset;
            ctx.velocity = velocity;
            ctx.target = host.targets.Get(TargetType.Current);
            ctx.targetPosition = ctx.target != null ? ctx.target.position : input.ctrl.targetPos;
            ctx.dueTime = input.now + maxDuration;
            ctx.prevTime = input.now;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                // The delta is the raw time since the previous update. prevTime is refreshed only
                // after calc, so the next frame integrates only the new interval.
                calc(input.now - ctx.prevTime, input, ctx);
                ctx.prevTime = input.now;

                // The deadline check runs after the step, so the last frame still moves; calc may
                // already have set COMPLETE on arrival.
                if (input.now > ctx.dueTime) ctx.status = CompStatus.COMPLETE;
            }

            if (ctx.status != CompStatus.RUNING)
                return BehaviorStatus.Success;
            return BehaviorStatus.Failure;
        }

        void calc(double delta, FireFxInput input, Context ctx)
        {
            seek(delta, input, ctx);
            input.host.MoveTo(ctx.position);
            // Arrival is measured from the position after this frame's step, not before it.
            if ((ctx.position - ctx.GetPosition()).magnitude < arriveThreshhold)
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }

        void seek(double delta, FireFxInput input, Context ctx)
        {
            // For example, a delta of 0.02 with a scale of 0.5 integrates as 0.01, so a slowed
            // time scale slows the chase by the same factor.
            var scale = input.GetTimeScale().GetScale(speedScaleType);
            var seconds = (float)delta * scale;
            var dir = ctx.GetPosition() - ctx.position;

            var desiredVelocity = dir.normalized * maxSpeed - ctx.velocity;

            // steeringForce accumulates across frames. Each frame adds the gap between full speed
            // toward the goal and the current velocity, caps the sum with maxForce, then divides
            // it by mass, so a larger mass changes course more slowly.
            ctx.steeringForce += desiredVelocity;
            ctx.steeringForce = VectorMath.Truncate(ctx.steeringForce, maxForce);
            ctx.steeringForce /= mass;

            var dv = ctx.steeringForce * seconds;
            ctx.velocity += dv;
            ctx.velocity = VectorMath.Truncate(ctx.velocity, maxSpeed);

            var ds = ctx.velocity * seconds;
            ctx.position += ds;
        }
    }
}
