/*
 * Emits bullets along a straight segment whose two ends are chosen by position modes. It follows
 * the line emitter's timeline: an optional scaled-time wait, then one emit that clamps the segment
 * and launches numParticle bullets, then WAIT until duration passes. get_position resolves each
 * end from the launcher, the target point or a live target.
 */
using pure.database.tree;
using UnityEngine;
using pure.assetdb;
using pure.behavior;
using game.ai.entity;
using game.physic;
using pure.stateMachine;

namespace game.ai.firefx
{
    [Tree("fx:emit_normal", ScriptUsage.Graph | ScriptUsage.Behavior), Export("普通直线特效发射器")]
    public sealed class BulletEmitter_Normal : BulletEmitBase
    {
        private sealed class Context : BTContext
        {
            internal double prevTime;
            internal double passTime;
            internal Vector3 start, end;

            protected override void Clean()
            {
                base.Clean();
                prevTime = passTime = 0;
                start = Vector3.zero;
                end = Vector3.zero;
            }
        }

        [Export("发射间隔(秒)")] public float interval;
        [Export("首个飞弹是否使用随机延时")] public bool useRandomDelay;
        [Export("线段最大长度")] public float maxDistance;
        [Export("线段最小长度")] public float minDistance;
        [Export("起点类型")] public BulletPositionMode startMode;
        [Export("终点类型")] public BulletPositionMode destinyMode;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            // With no wait, do_emit runs inside OnStart and sets the status itself.
            if (time.Equals(0))
            {
                do_emit(ctx, input, output);
                return;
            }

            ctx.prevTime = input.now;
            ctx.passTime = 0;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                input.GetTimeScale().CalcTime(input.now, timeScaleType, ref ctx.prevTime,
                    ref ctx.passTime);
                if (ctx.passTime > time)
                {
                    do_emit(ctx, input, output);
                }
            }

            if (ctx.status == CompStatus.WAIT)
            {
                input.GetTimeScale().CalcTime(input.now, durationScaleType, ref ctx.prevTime,
                    ref ctx.passTime);
                if (ctx.passTime > duration)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        /// <summary>
        /// Host means the current bullet when the input is a BulletInput, and the host otherwise.
        /// HitTarget and CurrentTarget fall back to ctrl.targetPos when their entity is null. Any
        /// other mode throws ArgumentOutOfRangeException.
        /// </summary>
        private static Vector3 get_position(FireFxInput input, BulletPositionMode mode)
        {
            var tg = input.ctrl.targetPos;
            switch (mode)
            {
                case BulletPositionMode.Host:
                    IMovable bt = input.host;
                    if (input is BulletInput bi)
                        bt = bi.bullet;
                    return bt.position;
                case BulletPositionMode.Target:
                    return tg;
                case BulletPositionMode.HitTarget:
                    return input.currentTarget == null ? tg : input.currentTarget.position;
                case BulletPositionMode.CurrentTarget:
                    var idx = input.host.targets.Get(TargetType.Current);
                    return idx == null ? tg : idx.position;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        private void do_emit(Context ctx, FireFxInput input, FireFxOutput output)
        {
            ctx.start = get_position(input, startMode);
            ctx.end = get_position(input, destinyMode);
            var dir = ctx.end - ctx.start;
            // With minDistance 2 and maxDistance 10, a 15-unit gap ends 10 units from start. If
            // both ends resolve to one point, the segment stays empty whatever minDistance is.
            var distance = Mathf.Max(minDistance, Mathf.Min(maxDistance, dir.magnitude));
            dir = dir.normalized * distance;
            ctx.end = dir + ctx.start;
            // As in the line emitter, the duration is measured from the emit.
            ctx.prevTime = input.now;
            ctx.passTime = 0;
            emit_now(ctx, input, output);
            // With duration 0, the node completes on the emit itself. Otherwise OnUpdate counts
            // duration in durationScaleType.
            ctx.status = duration.Equals(0) ? CompStatus.COMPLETE : CompStatus.WAIT;
        }

        private void emit_now(Context ctx, FireFxInput input, FireFxOutput output)
        {
            var ctrl = input.ctrl;
            IBulletLauncher launcher = input.host;
            if (input is BulletInput bi)
                launcher = bi.bullet;
            var host = input.host;
            // All bullets share the start, the end and the preset target. Only delay and index
            // differ, and cntSibling tells each bullet how many siblings it has.
            for (var i = 0; i < numParticle; i++)
            {
                var bullet = ctrl.CreateBullet(this);
                bullet.Init(this, launcher, input, output);
                bullet.MoveTo(ctx.start);
                bullet.destinty = ctx.end;
                var tm = (useRandomDelay ? delay * host.nextRandom : delay);
                bullet.delay = tm + (interval * i);
                bullet.index = i;
                bullet.cntSibling = numParticle;
                bullet.target = input.presetTarget;
                bullet.Start();
            }
        }
    }
}
