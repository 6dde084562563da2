using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;
using UnityEngine;

namespace game.ai.firefx
{
    /// <summary>
    /// Plays the bullet in place: it faces a chosen direction, then waits a scaled duration.
    /// </summary>
    [TreeAttribute("fxb:play", ScriptUsage.Launcher)]
    public sealed class BulletAct_Play : BulletAction
    {
        class Context : BTContext
        {
            public double prevTime;
            public double passTime;

            protected override void Clean()
            {
                base.Clean();
                prevTime = 0;
                passTime = 0;
            }
        }


        public float duration;
        public TimeScaleType timeScaleType;
        public OrientMode orientMode;
        public BulletDirMode dirMode;
        public bool disposeWithRunner;


        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;
            var launcher = input.launcher;

            var origin = bullet.position;
            var end = bullet.destinty;
            bullet.orientMode = orientMode;
            Vector3 eyedir = Vector3.forward;

            switch (dirMode)
            {
                case BulletDirMode.LauncherDir:
                {
                    eyedir = launcher.rotate * eyedir;
                    break;
                }
                case BulletDirMode.HostToTarget:
                {
                    eyedir = end - origin;
                    break;
                }
                case BulletDirMode.TargetToHost:
                {
                    eyedir = origin - end;
                    break;
                }

                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            UpdateRotate(eyedir, bullet);

            // The time-scale type is written back to the input so later steps use the same
            // scaling.
            input.timeScaleType = timeScaleType;
            bullet.playing = true;

            // A zero duration succeeds at once and never enters the timed wait.
            if (duration.Equals(0f))
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.prevTime = input.now;
            ctx.passTime = 0;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);

            if (ctx.status == CompStatus.RUNING)
            {
                // When the runner is disposed and the bullet is still locked, the bullet is marked
                // for disposal and the wait stays RUNNING.
                if (disposeWithRunner && input.ctrl.isDisposed && !input.ctrl.bulletUnlocked)
                    input.bullet.MarkWillDispose();
                else if (input.TimeUp(timeScaleType, duration, ref ctx.prevTime, ref ctx.passTime))
                    ctx.status = CompStatus.COMPLETE;
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
