/*
 * Holds the entity in a hit reaction while its hit collection is running. Start completes at once
 * if no hit is running or the hit is deadly. Otherwise each update completes when the hit stops
 * running. It ends the hit early when the hit is breakable, the entity is not attacking, and the
 * current frame is the break frame or one frame either side. An early break resets the Block
 * animator int to 0 and clears the hit collection.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.animation;
using pure.utils.tween;

namespace game.ai.machine
{
    [CpxAction("ai:onhit")]
    public class AIAct_OnHit: CpxAction
    {
        public float animDuration;
        public float awayAnimDuration;
        public int maxAngles;
        public EaseType easeType;
        public float awayFlyDuration;
        public float duration;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var e = input.GetEntity<IModelEntity>();
            var c = GetContext<RpxZero>(input);
            var hit = e.hitCollection;
            if (!hit.running || hit.deadly)
            {
                c.status = CompStatus.COMPLETE;
                return;
            }
            c.status = CompStatus.RUNING;
        }

        private static bool try_unlock(IBTContext ctx, IModelEntity model, HitCollection hit)
        {
            // Unbreakable hits and entities still in attack mode wait for the hit to end.
            if (!hit.breakable) return false;
            if (model.mode.inAttack()) return false;

            var frame = hit.breakFrame;
            // The window is one frame either side: a break frame of 100 accepts frames 99, 100 and
            // 101.
            if (model.time.frame - frame <= 1 && frame - model.time.frame <= 1)
            {
                ctx.status = CompStatus.COMPLETE;
                new AnimatorSetJob().SetInt(model, AnimatorType.Block, 0);
                return true;
            }
            return false;
        }

        private static void move_next(IBTContext ctx, IModelEntity model)
        {
            if (ctx.status == CompStatus.RUNING)
            {
                var hit = model.hitCollection;
                if (!hit.running)
                {
                    ctx.status = CompStatus.COMPLETE;
                    return;
                }

                if (try_unlock(ctx,model,hit))
                {
                    // Clearing here makes the hit collection stop running once the early break is
                    // taken.
                    model.hitCollection.Clear();
                }
            }
        }

        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var e = input.GetEntity<IModelEntity>();
            var ctx = GetContext<RpxZero>(input);
            move_next(ctx, e);
            return ctx.status.Get();
        }
    }
}
