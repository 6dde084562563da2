using UnityEngine;
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    /// <summary>
    /// Flies the bullet on a parabola: p = start + v*t + g*t*t/2, with velocity and gravity turned
    /// to face the destination.
    /// </summary>
    [TreeAttribute("fxb:parabola", ScriptUsage.All)]
    public sealed class BulletAct_Parabola : BulletAction
    {
        class Context : BTContext
        {
            public Vector3 initV;
            public Vector3 gravity;
            public Vector3 startPos;
            public double passTime;
            public double prevTime;


            /// <summary>
            /// startPos and gravity are not reset here; OnStart always sets them again.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                initV = Vector3.zero;
                passTime = 0;
                prevTime = 0;
            }
        }


        public Vector3 velocity;
        public Vector3 gravity;
        public OrientMode orientMode;
        public TimeScaleType speedScaleType;
        public float maxDistance;
        public bool markAsFlyBullet;


        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;
            bullet.orientMode = orientMode;
            var startPos = bullet.position;

            if (markAsFlyBullet)
                bullet.isFlyBullet = true;

            ctx.startPos = startPos;

            // Velocity and gravity are given relative to the start-to-destination heading, so the
            // arc keeps its shape whatever way it is fired.
            var degree = VectorMath.CalcOrientation(bullet.destinty - startPos);
            var initV = VectorMath.Rotate(velocity, degree);
            UpdateRotate(initV, bullet);

            ctx.initV = initV;
            ctx.gravity = VectorMath.Rotate(gravity, degree);
            ctx.prevTime = input.now;
            ctx.passTime = 0;

            ctx.status = CompStatus.RUNING;
        }


        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                var bullet = input.bullet;
                bullet.timeScale.CalcTime(input.now, speedScaleType, ref ctx.prevTime, ref ctx.passTime);

                var v = Vector3.zero;
                var t = (float) ctx.passTime;

                // For example, with initV (0, 10, 5), gravity (0, -10, 0) and t = 1, v = (0, 0, 5)
                // and the offset is (0, 5, 5).
                for (var i = 0; i < 3; ++i)
                    v[i] = ctx.initV[i] + ctx.gravity[i] * t;

                var l = Vector3.zero;
                for (var i = 0; i < 3; ++i)
                    l[i] = ctx.initV[i] * t + ctx.gravity[i] * t * t * 0.5f;

                var pos = l + ctx.startPos;
                // The ground is y = 0: the bullet is clamped onto it and finishes this frame.
                if (pos.y <= 0)
                {
                    pos.y = 0;
                    ctx.status = CompStatus.COMPLETE;
                }

                var blocked = false;
                if (markAsFlyBullet)
                {
                    // The shield test runs along the segment from the current position to the new
                    // one before moving; a hit stops the bullet where it is.
                    var backswing_obscured = new ShieldHitTestJob(bullet.host, bullet.position, pos, bullet.radius);
                    if (backswing_obscured.HitTest())
                    {
                        bullet.stopped = true;
                        blocked = true;
                    }
                }

                if (!blocked)
                {
                    bullet.MoveTo(pos);
                    UpdateRotate(v, bullet);
                }

                // maxDistance is measured from the start point; a zero maxDistance ends the run on
                // the first frame with any travel.
                if (bullet.stopped || l.sqrMagnitude > maxDistance.Sqr())
                    ctx.status = CompStatus.COMPLETE;
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
