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
    /// Orbits the bullet around the launcher, turning and widening the radius over scaled time, and
    /// keeps its height offset.
    /// </summary>
    [TreeAttribute("fxb:twirl", ScriptUsage.All)]
    public sealed class BulletAct_Twirl : BulletAction
    {
        class Context : BTContext
        {
            public float length;
            public float angle;
            public float duration;
            public Vector3 center;
            public IMovable follow;

            public float rotSpeed;
            public float moveSpeed;

            public double passTime;
            public double prevTime;
            public float offsetY;


            protected override void Clean()
            {
                base.Clean();
                prevTime = 0;
                passTime = 0;
            }
        }


        public TimeScaleType speedScaleType;
        public OrientMode orientMode;
        public BulletLookAtHost central;
        public Vector2 rotateSpeed;
        public Vector2 fowardSpeed;
        public Vector2 duration;
        public Vector2 selfDuration;
        public Vector3 euler;


        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var launcher = input.launcher;
            var bullet = input.bullet;
            bullet.orientMode = orientMode;

            // Radius and start angle are taken on the ground plane; height is kept apart as
            // offsetY.
            var offset = bullet.position - launcher.position;
            offset.y = 0;

            ctx.length = offset.magnitude;
            ctx.angle = VectorMath.CalcOrientation(offset);
            ctx.offsetY = bullet.position.y - launcher.position.y;

            ctx.center = launcher.position;
            ctx.follow = launcher;

            ctx.prevTime = input.now;
            ctx.passTime = 0;

            var host = input.host;

            // The duration is a base range plus a per-index part; index 0 adds nothing. Each Lerp
            // makes its own random draw.
            ctx.duration = Mathf.Lerp(duration.x, duration.y, host.nextRandom) +
                           Mathf.Lerp(selfDuration.x*bullet.index, selfDuration.y*bullet.index, host.nextRandom);

            ctx.rotSpeed = Mathf.Lerp(rotateSpeed.x, rotateSpeed.y, host.nextRandom);
            ctx.moveSpeed = Mathf.Lerp(fowardSpeed.x, fowardSpeed.y, host.nextRandom);
            ctx.status = CompStatus.RUNING;
        }


        /// <summary>
        /// There is no RUNNING check, so the bullet keeps moving on later updates even after
        /// success.
        /// </summary>
        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;
            input.bullet.timeScale.CalcTime(input.now, speedScaleType, ref ctx.prevTime, ref ctx.passTime);

            // For example, angle 90, rotSpeed 180 and 0.5 s passed give 180 degrees; moveSpeed
            // widens the radius the same way.
            var degree = ctx.angle + ctx.rotSpeed*(float) ctx.passTime;

            // The Bullet option orbits the fixed start point; any other value follows the
            // launcher.
            var center = central == BulletLookAtHost.Bullet ? ctx.center : ctx.follow.position;

            var length = ctx.length + ctx.moveSpeed*(float) ctx.passTime;
            var pos = center + VectorMath.Rotate(Vector3.forward, degree)*length;
            pos.y = center.y + ctx.offsetY;

            // Facing follows the step just taken, turned by euler.
            UpdateRotate(pos - bullet.position, bullet, euler);

            bullet.MoveTo(pos);

            if (ctx.passTime >= ctx.duration)
                ctx.status = CompStatus.COMPLETE;

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
