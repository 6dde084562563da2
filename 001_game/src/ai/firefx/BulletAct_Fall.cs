/*
 * Moves the bullet in a straight line from its current position toward its destination at a fixed
 * speed, using scaled time. Each update places the bullet at passTime times speed along the stored
 * direction from the start. Because the position is computed from the total elapsed time rather
 * than added up step by step, it does not depend on how often updates occur. The action succeeds
 * once the distance travelled exceeds the start-to-destination distance.
 */
using game.ai.entity;
using game.mono.range;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fxb:fall", ScriptUsage.NIL)]
    public sealed class BulletAct_Fall : BulletAction
    {
        public float speed;
        public pure.utils.timeScale.TimeScaleType speedScaleType;
        public OrientMode orientMode;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;
            bullet.orientMode = orientMode;

            // The fall starts from the bullet's current position.
            var srcPos = bullet.position;
            var destPos = bullet.destinty;
            ctx.position = srcPos;
            // The direction points from the start toward the destination, for example start
            // (0,10,0) and destination (0,0,0) give direction down with threshold 10.
            ctx.dir = destPos - srcPos;
            // The length is read before normalizing. If the destination equals the start, both the
            // direction and the threshold are zero, so the first update with any positive distance
            // completes.
            ctx.threshhold = ctx.dir.magnitude;
            ctx.dir = ctx.dir.normalized;

            // The bullet is placed at the start and turned toward the direction right away, before
            // the first update.
            bullet.MoveTo(ctx.position);
            UpdateRotate(ctx.dir, bullet);

            ctx.status = CompStatus.RUNING;
            ctx.prevTime = input.now;
            ctx.passTime = 0; 
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);

            if (ctx.status == CompStatus.RUNING)
            {
                var bullet = input.bullet;
                bullet.timeScale.CalcTime(input.now, speedScaleType, ref ctx.prevTime, ref ctx.passTime);
                var t = (float) ctx.passTime;
                // Example: with a speed of 5 and a threshold of 10, passTime 1.2 gives a distance
                // of 6 and keeps running, while passTime 2.1 gives 10.5 and completes.
                var dist = t * speed;
                var nextPos = dist * ctx.dir + ctx.position;
                input.bullet.MoveTo(nextPos);
                // The move happens before this strict comparison, so on the completing update the
                // bullet has already been placed at the computed distance.
                if (ctx.threshhold < dist)
                {
                    ctx.status = CompStatus.COMPLETE;
                }

            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;

        }

        class Context : BTContext
        {
            internal Vector3 position;
            internal Vector3 dir;
            internal float threshhold;
            internal double prevTime;
            internal double passTime;
            protected override void Clean()
            {
                base.Clean();
                position = Vector3.zero;
                dir = Vector3.zero;
                threshhold = 0;
                prevTime = 0;
                passTime = 0;
            }
        }

    }
}
