/*
 * Plays a dissolve on the bullet over a scaled duration. OnStart reuses or attaches a
 * BulletDissolver and sets it to the start of the range. OnUpdate lerps the dissolver value by the
 * fraction of elapsed time. With show true the value runs from 1 to 0, otherwise from 0 to 1. When
 * the context is cleaned, the dissolver is turned off and the bullet's visibility is set to show.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.stateMachine;
using pure.utils.timeScale;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fbx:dissolve", ScriptUsage.NIL)]
    public class BulletAct_Dissolve : BulletAction
    {
        public float duration;
        public TimeScaleType timeScaleType;
        public bool show;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            Context ctx = GetContext<Context>(input);

            // A duration of zero or less is replaced by 0.1 before it is divided by in OnUpdate.
            // This writes the shared field.
            if (duration <= 0)
            {
                duration = 0.1f;
            }

            var bullet = input.bullet;
            ctx.show = show;
            ctx.bullet = bullet;
            ctx.range = show ? new Vector2(1, 0) : new Vector2(0, 1);
            ctx.prevTime = input.now;
            ctx.passTime = 0;
            ctx.duration = duration;
            // An existing dissolver on the bullet is reused, so repeated dissolves act on one
            // attachment.
            var dissolver = bullet.GetAttach<BulletDissolver>() ?? bullet.Attach(new BulletDissolver());
            dissolver.Set(true, ctx.range.x);
            ctx.status = CompStatus.RUNING;
            ctx.disolver = dissolver;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            Context ctx = GetContext<Context>(input);
            input.bullet.timeScale.CalcTime(input.now, timeScaleType, ref ctx.prevTime, ref ctx.passTime);
            // Example: a passTime of 0.25 with a duration of 0.5 gives 0.5, and with show true
            // Lerp(1, 0, 0.5) gives 0.5. Mathf.Lerp clamps t, so once time passes the duration the
            // value stays at range.y.
            var value = (float)ctx.passTime / ctx.duration;
            var range = ctx.range;
            value = Mathf.Lerp(range.x, range.y, value);
            ctx.disolver.Set(true, value);
            // The comparison is <=, so the update where passTime equals the duration still returns
            // Running.
            return ctx.passTime <= ctx.duration ? BehaviorStatus.Running : BehaviorStatus.Success;
        }

        class Context : BTContext
        {
            public BulletDissolver disolver;
            internal Vector2 range;
            internal IBullet bullet;
            internal bool show;
            internal double passTime;
            internal double prevTime;
            internal float duration;
            protected override void Clean()
            {
                base.Clean();
                clear();
            }

            private void clear()
            {
                if (disolver != null)
                {
                    // Setting false with 0 turns the dissolve effect off once the context is
                    // cleaned.
                    disolver.Set(false, 0);
                }

                if (bullet != null)
                {
                    // After a fade-in (show true) the bullet is left visible, and after a fade-out
                    // it is left hidden.
                    bullet.visible = show;
                }

                bullet = null;
            }
        }
    }
}
