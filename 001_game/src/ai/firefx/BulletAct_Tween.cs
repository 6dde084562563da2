using game.ai.entity;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.ticker;
using pure.utils.timeScale;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.firefx
{
    /// <summary>
    /// Tweens the bullet from its position to its destination, with easing and loops, and snaps to
    /// the destination at the end.
    /// </summary>
    [TreeAttribute("fxb:tween", ScriptUsage.All)]
    public sealed class BulletAct_Tween : BulletAction
    {
        class Context : BTContext
        {
            public IBullet bullet;
            /// <summary>
            /// The tween object is reused across runs; clear resets it rather than replacing it.
            /// </summary>
            public readonly TweenStruct<Vector3> tween = new TweenStruct<Vector3>();
            public Vector3 dst;

            /// <summary>
            /// The bullet is nulled on Stop or Clean, so later moves do nothing.
            /// </summary>
            internal void MoveTo(Vector3 v)
            {
                if (bullet != null)
                    bullet.MoveTo(v);
            }

            internal void Stop(Vector3 pos)
            {
                MoveTo(pos);
                clear();

                base.status = CompStatus.COMPLETE;
            }

            void clear()
            {
                tween.Reset();
                bullet = null;
            }


            protected override void Clean()
            {
                base.Clean();
                clear();
            }
        }

        public float duration;
        public TimeScaleType durationScaleType;
        public OrientMode orientMode;
        public EaseType easeType;
        public TweenWrapMode loopType;
        public int loops;


        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);

            var bullet = input.bullet;
            bullet.orientMode = orientMode;
            var origin = bullet.position;
            var end = bullet.destinty;
            UpdateRotate((end - origin).normalized, bullet);

            ctx.status = CompStatus.RUNING;
            ctx.bullet = bullet;
            ctx.dst = end;

            // The time scale is read once at start: duration 2 at scale 2 gives 1 second, and
            // later scale changes are ignored. A zero scale gives an infinite duration.
            var scale = bullet.timeScale.GetScale(durationScaleType);
            ctx.tween
               .SetEndValue(end)
               .SetStartValue(origin)
               .SetEaseType(easeType)
               .SetDuration(duration/scale)
               .SetLoopType(loopType)
               .SetLoopCount(loops)
               .Play(input.now);
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);

            if (ctx.status == CompStatus.RUNING)
            {
                ctx.MoveTo(ctx.tween.Update(input.now));

                // On finish the bullet is placed exactly on dst so easing error leaves no gap.
                if (ctx.tween.state == TweenState.STOPPED)
                    ctx.Stop(ctx.dst);
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
