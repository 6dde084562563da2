/*
 * Emits chain bullets that jump from target to target. The first emit fires after time seconds of
 * scaled time, or at once when time is 0, and completes the node. Each later hop goes through
 * Bounce, which reads the hop count from the bullet that hit. Later hops raise the hit count of
 * the target just left in ctrl.bulletBounceTargets, and the destination search penalizes those
 * counts. The chain therefore prefers fresh targets and stops at the hop limit or when nothing is
 * in range.
 */
using UnityEngine;
using pure.behavior;
using pure.database.tree;
using game.ai.entity;
using game.mono.range;
using pure.stateMachine;
using pure.utils.timeScale;
using pure.assetdb;

namespace game.ai.firefx
{
    [Tree("fx:emit_bounce", ScriptUsage.Behavior), Export("反弹特效发射器")]
    public sealed class BulletEmitter_Bounce : BulletEmitBase
    {
        private sealed class Context : BTContext
        {
            [ExportField(cleanSetDefault = true)] internal double prevTime, passTime;

            protected override void Clean()
            {
                base.Clean();
                prevTime = passTime = 0;
            }
        }

        [Export("发射间隔(秒)")] public float interval;
        [Export("首个飞弹是否使用随机延时")] public bool useRandomDelay;
        [Export("起点类型")] public BulletPositionMode startMode;
        [Export("终点类型")] public BulletPositionMode destinyMode;
        [Export("可弹射范围"), Row(1)] public BuffPropertySource rangeSource;
        [Export("范围"), Row(1)] public float bounceRange;
        [Export("可弹射目标数量"), Row(0)] public BuffPropertySource countSource;
        [Export("数量"), Row(0)] public int maxBounce;
        [Export("搜索关系")] public Relation searchRelation;
        [Export("npc类型")] public NpcType npcType;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            // With no wait, the first emit happens inside OnStart, and the node is already
            // complete when OnUpdate runs.
            if (time.Equals(0))
            {
                do_emit(input, output, true);
                ctx.status = CompStatus.COMPLETE;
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
                // The emit fires on the first update whose accumulated scaled time strictly
                // exceeds time. It fires only once, because the status then leaves RUNING.
                if (ctx.passTime > time)
                {
                    do_emit(input, output, true);
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            if (ctx.status == CompStatus.WAIT)
            {
                input.GetTimeScale().CalcTime(input.now, durationScaleType,
                    ref ctx.prevTime, ref ctx.passTime);
                if (ctx.passTime > time)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        /// <summary>
        /// The first hop starts at the host when startMode is Host and at ctrl.targetPos otherwise.
        /// Later hops start from the target the bullet reached.
        /// </summary>
        private Vector3 get_start(FireFxInput input, bool first)
        {
            if (first)
            {
                if (startMode != BulletPositionMode.Host)
                    return input.ctrl.targetPos;
                return input.host.position;
            }

            return input.currentTarget.position;
        }

        // 如果为false则代表是结束，不为false则代表是对闪电链的维护
        private bool get_destiny(FireFxInput input, in Vector3 center, float radius, bool first,
            out IModelEntity dst)
        {
            var sight = new SightData { radius = radius };
            var ctrl = input.ctrl;
            var script = ctrl.bulletBounceTargets;
            dst = null;
            using var lst = new pure.utils.memory.RecycleListVO<IModelEntity>();
            var l = lst.list;
            input.SearchTarget(new SightAgent { pos = center }, sight, searchRelation, false, l);
            // The previous target and the host are removed from the candidates. On the first hop,
            // the previous target is the preset target.
            l.Remove(first ? ctrl.presetTarget : input.currentTarget);
            l.Remove(input.host);
            if (l.Count == 0)
                return false;
            var dist = float.PositiveInfinity;
            for (var i = 0; i < l.Count; i++)
            {
                var en = l[i];
                if ((en.entityType & EntityType.Npc) == 0 || (en.npcType & npcType) != 0)
                {
                    var delta = en.position - center;
                    var qt = delta.sqrMagnitude;
                    var val = default(int);
                    if (script.TryGetValue(en.id, out val))
                    {
                        // Each earlier hit adds 10000000 to the squared distance, so a less-hit
                        // target wins unless distances differ hugely. A at distance 5, hit once,
                        // scores 10000025. B at distance 20, never hit, scores 400. B is chosen.
                        // Ties keep the earlier candidate because the test is strict.
                        qt += val * 10000000f;
                    }

                    if (qt < dist)
                    {
                        dist = qt;
                        dst = en;
                    }
                }
            }

            return dst != null;
        }

        /// <summary>
        /// Entry for later hops. do_emit with first false casts input to BulletInput, so the input
        /// must carry the bullet that just hit.
        /// </summary>
        public void Bounce(BulletInput input, BulletOutput output)
        {
            do_emit(input, output, false);
        }

        private void do_emit(FireFxInput input, FireFxOutput output, bool first)
        {
            // The hop limit and the search radius are each the sum of the sources enabled in their
            // flags: the node's own value, a buff property, or both. With no count flag set, the
            // limit is 0 and nothing is emitted, not even the first hop.
            var cntMax = 0;
            if ((countSource & BuffPropertySource.Self) != 0)
            {
                cntMax += maxBounce;
            }

            if ((countSource & BuffPropertySource.Buff) != 0)
            {
                cntMax += (int)input.fxSource.getBuffProperty(2);
            }

            float followRange = 0;
            if ((rangeSource & BuffPropertySource.Self) != 0)
            {
                followRange += bounceRange;
            }

            if ((rangeSource & BuffPropertySource.Buff) != 0)
            {
                followRange += input.fxSource.getBuffProperty(3);
            }

            var bulletCount = first ? 0 : ((BulletInput)input).bullet.cntBounce;
            // With maxBounce 3 from Self only, the first emit gives its bullets cntBounce 1. Hops
            // from them give 2, then 3. A bullet at 3 emits nothing, so there are three emits in
            // all.
            if (bulletCount >= cntMax) return;
            if (!first)
            {
                var target = input.currentTarget;
                var dic = input.ctrl.bulletBounceTargets;
                // The count is raised before the search, so get_destiny already penalizes the
                // target just hit.
                if (dic.ContainsKey(target.id))
                {
                    dic[target.id] = dic[target.id] + 1;
                }
                else
                    dic.Add(target.id, 1);
            }

            // 查找以前打击的点，换个目标点
            var center = get_start(input, first);
            if (get_destiny(input, center, followRange, first, out var result))
            {
                var destinty = result.position;
                var ctrl = input.ctrl;
                var count = numParticle;
                IBulletLauncher laucher = input.host;
                if (input is BulletInput bi)
                    laucher = bi.bullet;
                var host = input.host;
                for (var i = 0; i < count; i++)
                {
                    var bullet = ctrl.CreateBullet(this);
                    bullet.debuging = true;
                    bullet.Init(this, laucher, input, output);
                    bullet.destinty = destinty;
                    bullet.MoveTo(center);
                    // Each bullet draws its own random factor when useRandomDelay is set, then
                    // adds interval per index. Delay 0.2 and interval 0.1 without randomness give
                    // 0.2, 0.3 and 0.4 for three bullets.
                    var tm = (useRandomDelay ? delay * host.nextRandom : delay);
                    bullet.delay = tm + interval * i;
                    bullet.index = i;
                    bullet.cntBounce = bulletCount + 1;
                    bullet.target = result;
                    bullet.Start();
                }
            }
        }
    }
}
