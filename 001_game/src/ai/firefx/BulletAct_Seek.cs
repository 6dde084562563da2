using game.ai.entity;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using pure.utils.timeScale;
using UnityEngine;

namespace game.ai.firefx
{
    /// <summary>
    /// Steers the bullet toward a moving target or a fixed destination until it arrives, is
    /// stopped, or maxDuration passes.
    /// </summary>
    [TreeAttribute("fxb:seek", ScriptUsage.All)]
    public sealed class BulletAct_Seek : BulletAction
    {
        class Context : BTContext
        {
            public Vector3 velocity;
            public Vector3 position;
            public double prevTime;
            public double dueTime;

            public IModelEntity target;
            public Vector3 targetPosition;

            protected override void Clean()
            {
                base.Clean();

                velocity = Vector3.zero;
                position = Vector3.zero;
                prevTime = 0;
                dueTime = 0;

                target = null;
            }

            /// <summary>
            /// In Target mode this falls back to the destination once the target is gone or
            /// inactive; any other mode always uses the destination.
            /// </summary>
            internal Vector3 GetPosition(SeekTarget mode)
            {
                if (mode == SeekTarget.Target)
                {
                    if (target != null && target.active)
                        return target.position;
                    return targetPosition;
                }

                return targetPosition;
            }
        }


        public Vector3 velocityOffset;
        public Vector3 velocityMax;
        public Vector3 velocityMin;
        public float speed;
        public float maxSpeed;
        public float maxForce;
        public float arriveThreshhold;
        public float mass;
        public float maxDuration;
        public SeekTarget seekTarget;
        public OrientMode orientMode;
        public TimeScaleType speedScaleType;
        public bool markAsFlyBullet;
        public bool shortestPath;


        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;

            ctx.target = bullet.target;
            bullet.orientMode = orientMode;
            ctx.position = bullet.position;

            // Uses one random draw from the host; velocityMin to velocityMax plus the offset gives
            // the launch direction, and speed replaces its length.
            var velocity = Vector3.Lerp(velocityMin, velocityMax, input.host.nextRandom);
            velocity += velocityOffset;

            // A zero vector has no direction, so the bullet then starts at rest.
            if (velocity != Vector3.zero)
            {
                var dir = bullet.destinty - bullet.position;
                velocity = velocity.normalized * speed;
                Rotate(ref velocity, VectorMath.CalcOrientation(dir));
            }

            ctx.velocity = velocity;
            ctx.targetPosition = bullet.destinty;
            // maxDuration is in raw time, not scaled time, unlike the movement.
            ctx.dueTime = input.now + maxDuration;
            ctx.prevTime = input.now;
            ctx.status = CompStatus.RUNING;

            if (markAsFlyBullet)
                bullet.isFlyBullet = true;
        }


        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);

            if (ctx.status == CompStatus.RUNING)
            {
                // Movement is integrated each frame from the raw time since the last update,
                // scaled inside seek.
                var delta = input.now - ctx.prevTime;
                var bullet = input.bullet;

                if (shortestPath)
                    seek_shortest(delta, bullet, ctx);
                else
                    seek(delta, bullet, ctx);

                var blocked = false;
                if (markAsFlyBullet)
                {
                    // The shield test covers the segment to the position just computed; if it
                    // hits, ctx.position has still advanced while the bullet stays put.
                    var backswing_obscured = new ShieldHitTestJob(bullet.host, bullet.position, ctx.position, bullet.radius);
                    if (backswing_obscured.HitTest())
                    {
                        bullet.stopped = true;
                        blocked = true;
                    }
                }

                if (!blocked)
                {
                    bullet.MoveTo(ctx.position);
                    UpdateRotate(ctx.velocity, bullet);
                }

                // Arrival compares the integrated position, not the bullet, with the seek point.
                if (bullet.stopped || input.now > ctx.dueTime || (ctx.position - ctx.GetPosition(seekTarget)).magnitude < arriveThreshhold)
                    ctx.status = CompStatus.COMPLETE;

                ctx.prevTime = input.now;
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }


        void seek(double delta, IBullet bullet, Context ctx)
        {
            // The steering force is applied once per update with no deltaTime, so turning per
            // second depends on frame rate; only the movement uses scaled time.
            var scale = bullet.timeScale.GetScale(speedScaleType);
            var deltaTime = (float) delta*scale;

            var target_position = ctx.GetPosition(seekTarget);

            // 当前位置的向量
            var tpos = target_position - ctx.position;

            // 速度矢量
            var svec = tpos.normalized*maxSpeed;
            // 导向矢量 = 期望速度矢量 - 当前速度矢量
            var fvec = VectorMath.Truncate(svec - ctx.velocity, maxForce)/mass;

            // 叠加导向矢量
            ctx.velocity = VectorMath.Truncate(ctx.velocity + fvec, maxSpeed);

            // 计算新位移
            var spos = ctx.velocity*deltaTime;
            ctx.position += spos;
        }


        /// <summary>
        /// Velocity is the raw offset to the target, capped at maxSpeed, so the bullet slows down
        /// when it is near.
        /// </summary>
        void seek_shortest(double delta, IBullet bullet, Context ctx)
        {
            var scale = bullet.timeScale.GetScale(speedScaleType);
            var deltaTime = (float) delta*scale;

            // 目标位置
            var target_position = ctx.GetPosition(seekTarget);
            // 当前位置的向量
            var tpos = target_position - ctx.position;

            // 速度矢量
            ctx.velocity = VectorMath.Truncate(tpos, maxSpeed);

            // 计算新位移
            var spos = ctx.velocity*deltaTime;

            // 最短路线判断
            if (spos.magnitude > tpos.magnitude)
                ctx.position = target_position;
            else
                ctx.position += spos;
        }
    }
}
