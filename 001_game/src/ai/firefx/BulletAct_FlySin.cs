/*
 * Flies the bullet from a start point to an end point like a straight flight, adding a sine-shaped
 * sideways offset. The base position is lerped by the fraction of elapsed scaled time. The offset
 * is sin(angleStep × passTime in degrees) × curveLength, applied along the perpendicular that
 * VectorMath.GetPerp returns for the horizontal path direction. curveLength and angleStep are
 * picked once per start from the host's random value within their configured ranges. The bullet is
 * turned toward its actual movement each step, and a stop ends the action on the same update.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fxb:flysin",ScriptUsage.NIL)]
    public sealed class BulletAct_FlySin : BulletAction
    {
        public float speed;
        public pure.utils.timeScale.TimeScaleType speedScaleType;
        public OrientMode orientMode;
        public BulletFlyDirection direction;
        public BulletFlyDirection orientDir;
        public float maxDistance;
        public bool useMaxDistance;
        public bool markAsFlyBullet;
        public Vector2 angleStep;
        public Vector2 curveLength;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;
            if (markAsFlyBullet)
            {
                bullet.isFlyBullet = true;
            }
            
            var startPos = bullet.position;
            var destPos = bullet.destinty;
            bullet.orientMode = orientMode;
            Vector3 dir;
            if (direction == BulletFlyDirection.Forward)
            {
                ctx.start = startPos;
                dir = destPos - startPos;
            }
            else
            {
                ctx.start = destPos;
                dir = startPos - destPos;
            }

            var dist = useMaxDistance ? maxDistance : dir.magnitude;
            dir = dir.normalized;
            ctx.end = ctx.start + dir * dist;

            ctx.duration = dist / speed;
            
            UpdateRotate(dir, bullet);
            ctx.status = CompStatus.RUNING;
            ctx.prevTime = input.now;
            ctx.passTime = 0;

            // Each value reads nextRandom separately. For example, a curveLength range of (1, 3)
            // with a random value of 0.5 gives 2.
            ctx.curveLength = Mathf.Lerp(curveLength.x, curveLength.y, input.host.nextRandom);
            ctx.angleStep = Mathf.Lerp(angleStep.x, angleStep.y, input.host.nextRandom);
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;
             
            bullet.timeScale.CalcTime(input.now, speedScaleType, ref ctx.prevTime, ref ctx.passTime);
            var pct = (float) ctx.passTime / ctx.duration;

            if (pct > 1f)
            {
                pct = 1f;
                ctx.status = CompStatus.COMPLETE;
            }

            var pos = Vector3.Lerp(ctx.start, ctx.end, pct);
            // Example: an angleStep of 180 gives sin(90°)=1 at passTime 0.5, so the offset is the
            // full curveLength, and sin(180°)=0 at passTime 1. The offset follows passTime rather
            // than the clamped pct, so the final position equals the end point only when the sine
            // is zero then.
            var amplitude = Mathf.Sin(ctx.angleStep * (float)ctx.passTime * Mathf.Deg2Rad) * ctx.curveLength;
            var dir = ctx.end - ctx.start;
            var offset = VectorMath.GetPerp(VectorMath.ToVec2(dir.normalized)) * amplitude;
            pos += VectorMath.ToVec3(offset);
                
            if (markAsFlyBullet)
            {
                var vo = new ShieldHitTestJob( bullet.host, bullet.position, pos, bullet.radius);
                if( vo.HitTest())
                {
                    bullet.stopped = true;
                }
                else
                {
                    // The bullet faces the step it actually takes, so its rotation follows the
                    // curve rather than the straight path.
                    UpdateRotate( pos - bullet.position , bullet );
                    bullet.MoveTo(pos);
                }
            }
            else
            {
                UpdateRotate( pos - bullet.position , bullet );
                bullet.MoveTo(pos);
            }
            
                
            // Unlike the straight fly action, the stop is checked after the move, so a shield hit
            // completes the action in the same update.
            if (bullet.stopped)
            {
                ctx.status = CompStatus.COMPLETE;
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
            internal float angleStep;
            internal float curveLength;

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
