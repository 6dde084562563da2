/*
 * Bullet behavior-tree nodes that decide a result in OnStart, store it as a CompStatus in the
 * per-run context, and report it from OnUpdate, so OnStart must run first on the same input. One
 * node compares bullet life. One picks a random target near the host. One rescans around the
 * bullet until new targets are recorded.
 */
using pure.behavior;
using pure.database.tree;
using UnityEngine;
using pure.assetdb;
using pure.stateMachine;
using pure.utils.mathTools;
using game.ai.entity;
using game.mono.range;
using game.physic;
using pure.utils.enumeration;

namespace game.ai.firefx
{
    /// <summary>
    /// The comparison of input.bulletLife with length is made once in OnStart, so later changes to
    /// the bullet's life do not alter this run's result.
    /// </summary>
    [Tree("fxb:life", ScriptUsage.Behavior)]
    public sealed class BulletCon_Life : BulletAction
    {
        [Export] public float length;
        [Export] public ValueCompareType compare;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = input.bulletLife.Compare(length, compare) ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            return GetContext<DefaultContext>(input).status == CompStatus.COMPLETE
                ? BehaviorStatus.Success
                : BehaviorStatus.Failure;
        }
    }

    /// <summary>
    /// Always succeeds, even when no entity matches and bullet.target is set to null.
    /// </summary>
    [Tree("fbx:screenSeekTarget", ScriptUsage.Behavior)]
    public sealed class BulletCon_ScreenSeekTarget : BulletAction
    {
        [Export("筛选条件")] [EditBoundaries] public SightData sightData;
        [Export("搜索关系")] public Relation relation;
        [Export("实体类型")] public EntityType entityType;
        [Export("npc类型")] public NpcType npcType;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
            var bullet = input.bullet;
            var target = search_target(input);
            bullet.target = target;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            return BehaviorStatus.Success;
        }

        private IModelEntity search_target(FireFxInput input)
        {
            using var lst = new pure.utils.memory.RecycleListVO<IModelEntity>();
            var host = input.host;
            var l = lst.list;
            input.SearchTarget(SightAgent.Agent(host), sightData, relation, false, l);

            // 根据实体类型和npc类型再筛一遍
            for (var i = l.Count - 1; i >= 0; i--)
            {
                var en = l[i];
                // Walking backwards keeps RemoveAt from shifting entries not yet visited. An
                // entity stays only if its entityType shares a bit with the entityType field. An
                // NPC must also share a bit with npcType.
                if ((en.entityType & entityType) == 0)
                {
                    l.RemoveAt(i);
                    continue;
                }

                if ((en.entityType & EntityType.Npc) != 0)
                {
                    if ((en.npcType & npcType) == 0)
                    {
                        l.RemoveAt(i);
                        continue;
                    }
                }
            }

            if (l.Count == 0)
                return null;
            // The clamp keeps the index valid even for a random value of 1. With 3 candidates, 0.7
            // gives 2.1, truncated to 2, and 1.0 gives 3, clamped to 2.
            var idx = (int)(input.host.nextRandom * l.Count);

            idx = Mathf.Max(0, Mathf.Min(idx, l.Count - 1));
            return l[idx];
        }
    }

    /// <summary>
    /// Without once, it rescans every interval seconds and stays Running until a scan yields new
    /// targets. With once, it scans a single time in OnStart and then succeeds or fails.
    /// </summary>
    [Tree("fxb:screen_target", ScriptUsage.Graph | ScriptUsage.Behavior), Export("搜索目标")]
    public sealed class BulletCon_SearchTarget : BulletAction
    {
        private sealed class Context : BTContext
        {
            internal double prevTime;
        }

        [Export("筛选条件"), EditBoundaries] public SightData sightData;
        [Export("搜索关系")] public Relation mode;
        [Export("是否执行一遍代码")] public bool isExecute;
        [Export("只有成功一次")] public bool once;
        [Export("检测间隔(秒)")] public float interval;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (once)
            {
                check(input, ctx);
                return;
            }

            // Resetting prevTime to 0 makes the first OnUpdate scan at once whenever input.now
            // already exceeds interval.
            ctx.prevTime = 0;
            ctx.status = CompStatus.WAIT;
        }

        private void check(BulletInput input, IBTContext ctx)
        {
            using var lst = new pure.utils.memory.RecycleListVO<IModelEntity>();
            var l = lst.list;
            var bullet = input.bullet;
            input.SearchTarget(SightAgent.Agent(bullet), sightData, mode, isExecute, l);

            var sa = new HitSearchArea
            {
                position = bullet.position,
                orient = bullet.orientation,
                sight = sightData
            };
            // Hit-proof checks use an area built from the bullet's position and orientation. Only
            // entities that pass them and the dodge check reach AddToTargets.
            input.CheckHitProof(l, mode, sa);
            input.CheckDodge(l, mode);
            input.AddToTargets(l);

            input.DestroyBullet(sightData);
            // Success depends on input.newTargets, not on the local list. In once mode WAIT is
            // never chosen, so OnUpdate never rescans.
            ctx.status = input.newTargets.Count > 0 ? CompStatus.COMPLETE :
                once ? CompStatus.FAILURE : CompStatus.WAIT;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.WAIT)
            {
                // With interval 0.5 and prevTime 10.0, now 10.4 skips the scan, while now 10.6
                // scans and moves prevTime to 10.6.
                if (input.now - ctx.prevTime > interval)
                {
                    ctx.prevTime = input.now;
                    check(input, ctx);
                }
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success :
                ctx.status == CompStatus.WAIT ? BehaviorStatus.Running :
                BehaviorStatus.Failure;
        }
    }
}
