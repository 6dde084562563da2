/*
 * Flies the bullet linearly between a start and an end point over a duration of distance divided
 * by speed, using scaled time. The configured direction picks which of the two points is the
 * start, and useMaxDistance replaces the length. For fly bullets, a shield hit test on the step
 * from the current to the next position decides whether to stop instead of moving. A stopped
 * bullet makes the action succeed on the following update.
 */
using game.ai.entity;
using game.mono.range;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.utils.timeScale;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fxb:fly", ScriptUsage.BULLET)]
    public sealed class BulletAct_Fly : BulletAction
    {
        public float speed;
        public TimeScaleType speedScaleType;
        public OrientMode orientMode;
        public BulletFlyDirection direction;
        public BulletFlyDirection orientDir;
        public float maxDistance;
        public bool useMaxDistance;
        public bool markAsFlyBullet;
        public bool useCollide;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;

            if (markAsFlyBullet)
            {
                bullet.isFlyBullet = true;
            }

            // physicStatus is read, changed, and assigned back so the collide setting reaches the
            // bullet.
            var status = bullet.physicStatus;
            status.useCollide = useCollide;
            bullet.physicStatus = status;

            var srcPos = bullet.position;
            var destPos = bullet.destinty;
            bullet.orientMode = orientMode;
            Vector3 dir;
            if (direction == BulletFlyDirection.Forward)
            {
                // Forward flies from the bullet toward the destination; the other direction starts at
                // the destination and flies back toward the bullet.
                ctx.start = srcPos;
                dir = destPos - srcPos;
            }
            else
            {
                ctx.start = destPos;
                dir = srcPos - destPos;
            }

            // Example: a maxDistance of 20 with the destination 8 away makes the bullet travel 20
            // along the direction, past the destination.
            var dist = useMaxDistance ? maxDistance : dir.magnitude;
            dir = dir.normalized;
            // The end is always measured from the start position, whichever end that is.
            ctx.end = ctx.start + dir * dist;
            
            // Example: a distance of 20 at a speed of 10 gives a duration of 2. A speed of zero
            // makes the duration infinite, so with a positive distance pct stays at 0.
            ctx.duration = dist / speed;
            UpdateRotate(dir, bullet);
            ctx.status = CompStatus.RUNING;
            ctx.prevTime = input.now;
            ctx.passTime = 0;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;

            // This catches stops set by the shield test on the previous update or from elsewhere.
            if (bullet.stopped)
            {
                ctx.status = CompStatus.COMPLETE;
            }

            if (ctx.status == CompStatus.RUNING)
            {
                bullet.timeScale.CalcTime(input.now, speedScaleType, ref ctx.prevTime, ref ctx.passTime);
                var pct = (float) ctx.passTime / ctx.duration;

                // pct is clamped so the last step lands exactly on the end point, and the action
                // completes on that same update.
                if (pct > 1f)
                {
                    pct = 1f;
                    ctx.status = CompStatus.COMPLETE;
                }

                var nextPos = Vector3.Lerp(ctx.start, ctx.end, pct);

                if (markAsFlyBullet)
                {
                    // On a hit the bullet keeps its current position and is flagged as stopped.
                    // That flag completes the action on the next update.
                    var vo = new ShieldHitTestJob(bullet.host, bullet.position, nextPos, bullet.radius);

                    if (vo.HitTest())
                    {
                        bullet.stopped = true;
                    }
                    else
                    {
                        bullet.MoveTo(nextPos);
                    }

                }
                else
                {
                    bullet.MoveTo(nextPos);
                }

            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        class Context : BTContext
        {
            internal Vector3 start;
            internal Vector3 end;
            internal double passTime;
            internal double prevTime;
            internal float duration;

            protected override void Clean()
            {
                base.Clean();
                start = Vector3.zero;
                prevTime = 0;
                passTime = 0;
            }
        }

    }
}
