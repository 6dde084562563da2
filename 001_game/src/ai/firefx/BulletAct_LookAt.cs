using UnityEngine;
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    /// <summary>
    /// Keeps the bullet facing its target for a fixed scaled duration; the facing rule is chosen by
    /// hostType and dirMode.
    /// </summary>
    [TreeAttribute("fxb:lookAt", ScriptUsage.All)]
    public sealed class BulletAct_LookAt : BulletAction
    {
        class Context : BTContext
        {
            public double prevTime;
            public double passTime;
            public Vector3 hostPosition;

            /// <summary>
            /// Contexts are pooled, so every per-run field is reset here before reuse.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                prevTime = 0;
                passTime = 0;
                hostPosition = Vector3.zero;
            }
        }


        public float duration;
        public TimeScaleType durationScaleType;
        public OrientMode orientMode;
        public BulletDirMode dirMode;
        public BulletLookAtHost hostType;
        public bool updatePosition;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            // The host position is captured once, so host-centred facing uses where the host stood
            // at start, not where it is now.
            if (input.host != null)
                ctx.hostPosition = input.host.position;
            input.bullet.orientMode = orientMode;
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
                // With no live target or no host, rotation is skipped but the timer still runs, so
                // the action still ends after duration.
                if (bullet.target != null && bullet.target.active && input.host != null)
                {
                    if (hostType == BulletLookAtHost.Bullet)
                        update_arround_bullet(bullet);
                    else
                        update_arround_host(bullet, ctx);
                }

                bullet.timeScale.CalcTime(input.now, durationScaleType, ref ctx.prevTime, ref ctx.passTime);

                // Strictly greater, so a zero duration still runs for at least one update in which
                // some time has passed.
                if (ctx.passTime > duration)
                    ctx.status = CompStatus.COMPLETE;
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }


        void update_arround_host(IBullet bullet, Context ctx)
        {
            var origin = ctx.hostPosition;
            var end = bullet.target.position;

            Vector3 dir = dirMode == BulletDirMode.HostToTarget ? end - origin : origin - end;
            UpdateRotate(dir, bullet);

            if (updatePosition)
            {
                var curpos = bullet.position;
                // The bullet keeps its current distance from the host and is placed along the
                // facing direction around the host.
                Vector3 len = curpos - origin;
                dir = dir.normalized * len.magnitude;
                bullet.MoveTo(origin + dir);
            }
        }


        void update_arround_bullet(IBullet bullet)
        {
            var origin = bullet.position;
            var end = bullet.target.position;

            switch (dirMode)
            {
                case BulletDirMode.HostToTarget:
                {
                    UpdateRotate(end - origin, bullet);
                    break;
                }
                case BulletDirMode.TargetToHost:
                {
                    UpdateRotate(origin - end, bullet);
                    break;
                }
                // This mode keeps whatever facing the bullet already has.
                case BulletDirMode.LauncherDir:
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
