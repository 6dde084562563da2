/*
 * Emits a row of bullets along a segment between the launcher and the target point. After an
 * optional scaled-time wait, do_emit fixes the segment in the context, launches the bullets and
 * switches to WAIT. The node completes once duration has passed since the emit, or at once when
 * duration is 0. The launcher is the current bullet when the input is a BulletInput, and the host
 * otherwise.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using pure.stateMachine;
using UnityEngine;
using pure.assetdb;

namespace game.ai.firefx
{
    [Tree("fx:emit_line", ScriptUsage.Behavior), Export("线段特效发射器")]
    public sealed class BulletEmitter_Line : BulletEmitBase
    {
        private sealed class Context : BTContext
        {
            internal double prevTime;
            internal double passTime;
            internal Vector3 start, end;
            internal Vector3 dir;
            [ExportField(cleanSetDefault = true)] internal float orient;

            protected override void Clean()
            {
                base.Clean();
                orient = 0;
                prevTime = passTime = 0;
                start = Vector3.zero;
                end = Vector3.zero;
                dir = Vector3.zero;
            }
        }

        [Export("发射间隔(秒)")] public float interval;
        [Export("首个飞弹是否使用随机延时")] public bool useRandomDelay;
        [Export("线段最大长度")] public float maxDistance;
        [Export("线段最小长度")] public float minDistance;
        [Export("起点类型")] public BulletPositionMode startMode;
        [Export("终点类型")] public BulletPositionMode destinyMode;
        [Export("线间距计算模式")] public EmitQtyMode lineMode;
        [Export("飞弹间距")] public float space;
        [Export("飞弹方向模型")] public EmitDir dirMode;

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
                input.GetTimeScale().CalcTime(input.now, timeScaleType,
                    ref ctx.prevTime, ref ctx.passTime);
                // do_emit leaves RUNING, so this emit happens only once.
                if (ctx.passTime > time)
                {
                    do_emit(ctx, input, output);
                }
            }

            if (ctx.status == CompStatus.WAIT)
            {
                input.GetTimeScale().CalcTime(input.now, durationScaleType,
                    ref ctx.prevTime, ref ctx.passTime);
                if (ctx.passTime > duration)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        private void do_emit(Context ctx, FireFxInput input, FireFxOutput output)
        {
            var ctrl = input.ctrl;
            var tg = ctrl.targetPos;
            IBulletLauncher laucher = input.host;
            if (input is BulletInput bi)
                laucher = bi.bullet;
            // Orient mode keeps the distance to ctrl.targetPos but takes the direction from the
            // launcher's facing.
            if (dirMode == EmitDir.Orient)
            {
                // 目标点是按朝向计算出来的
                tg = (VectorMath.Rotate(Vector3.forward, laucher.orientation) *
                      (tg - laucher.position).magnitude) + laucher.position;
            }
            else
            {
                tg = ctrl.targetPos;
            }

            var pos = laucher.position;
            ctx.start = startMode == BulletPositionMode.Host ? pos : tg;
            ctx.end = destinyMode == BulletPositionMode.Host ? pos : tg;
            ctx.dir = ctx.end - ctx.start;
            // orient is the heading on the XZ plane in degrees. A NaN result falls back to 0.
            ctx.orient = Mathf.Atan2(ctx.dir.z, ctx.dir.x) * Mathf.Rad2Deg;
            if (float.IsNaN(ctx.orient))
                ctx.orient = 0;
            // Length is clamped to [minDistance, maxDistance], and minDistance wins if the two
            // cross. With 2 and 10, a length of 15 becomes 10 and a length of 1 becomes 2. A
            // zero-length segment stays zero, because its normalized direction is zero.
            var distance = Mathf.Max(minDistance, Mathf.Min(maxDistance, ctx.dir.magnitude));
            ctx.dir = ctx.dir.normalized * distance;
            ctx.end = ctx.dir + ctx.start;
            ctx.passTime = 0;
            ctx.prevTime = input.now;
            emit_bullet(ctx, input, output);
            ctx.status = duration.Equals(0) ? CompStatus.COMPLETE : CompStatus.WAIT;
        }

        private void emit_bullet(Context ctx, FireFxInput input, FireFxOutput output)
        {
            if (lineMode == EmitQtyMode.ByDistance)
            {
                // ByDistance stores the count in the exported numParticle itself, truncated and at
                // least 1. A 10-unit segment with space 3 gives 3 bullets. The same value goes to
                // cntSibling, which BulletPosition_DividSpace uses to split the segment.
                numParticle = (int)Mathf.Max(1, ctx.dir.magnitude / space);
            }

            IBulletLauncher laucher = input.host;
            if (input is BulletInput bi)
                laucher = bi.bullet;
            var host = input.host;
            for (var i = 0; i < numParticle; i++)
            {
                var bullet = input.ctrl.CreateBullet(this);
                bullet.delayScaleType = delayScaleType;
                bullet.Init(this, laucher, input, output);
                bullet.MoveTo(ctx.start);
                bullet.destinty = ctx.end;
                var tm = (useRandomDelay ? delay * host.nextRandom : delay);
                // Delays grow by interval per index, and each bullet draws its own random factor
                // when useRandomDelay is set.
                bullet.delay = tm + (interval * i);
                bullet.index = i;
                bullet.cntSibling = numParticle;
                bullet.target = input.presetTarget;
                bullet.Start();
            }
        }
    }
}
