/*
 * Per-run input for fire effect behavior trees. It exposes the host, clock and attack source
 * through the controller and carries the target bookkeeping that hit actions share. Searching is a
 * pipeline run in order: SearchTarget collects valid entities into a list, CheckHitProof and
 * CheckDodge remove those that block or dodge, and AddToTargets moves new ones into newTargets.
 * The targets id set stops the same entity from entering twice. Clone copies most state into a
 * fresh instance, and Dispose hands the work data back to the root.
 */
using System;
using System.Collections.Generic;
using pure.utils.memory;
using pure.behavior;
using game.ai.entity;
using game.ai.machine.vo;
using pure.utils.timeScale;
using game.mono.range;
using game.lua;
using game.mono.data;

namespace game.ai.firefx
{
    public class FireFxInput : IBehaviorInput, IDisposable
    {
        public const float EPSILON = .0001f;

        #region IBehaviorInput 接口

        public BtWorkData    workData { get; set; }
        public ProcessMode   mode     => ProcessMode.Normal;
        public IModelEntity  host     => ctrl.host;
        public FireFxRoot    root;
        public double        now { get; set; }
        private double _prevFireTime = -1;
        /// <summary>
        /// Fetched lazily from BridgeSkillUtils and cached. -1 means not loaded, so a negative
        /// result from the bridge is fetched again on each read. Dispose resets the cache.
        /// </summary>
        public double prevFireTime
        {
            get
            {
                if (_prevFireTime < 0) _prevFireTime = BridgeSkillUtils.GetPrevFireTime(this.host.id, this.fxSource);
                return _prevFireTime;
            }
        }
        
        #endregion

        #region 额外信息

        /// <summary>
        /// Extra candidates that SearchTarget tests in addition to the area-of-interest search.
        /// </summary>
        public IModelEntity[] potentialTargets;
        public int maxTargets;
        /// <summary>
        /// Ids of every entity accepted by AddToTargets, so one entity enters newTargets at most
        /// once.
        /// </summary>
        public readonly HashSet<long> targets = new();
        public readonly List<IModelEntity> newTargets = new();
        public TimeScaleType timeScaleType;
        public KeyHold keyholds = new();
        
        public IModelEntity currentTarget;
        public float bulletLife;

        public int hitCount;
        public int hitIndex;
        /// <summary>
        /// Zero or below means no cap in AddToTargets; the cap applies per call, not across calls.
        /// </summary>
        public int maxHit = -1;

        #endregion

        #region 来源信息
        public IFireFxControl  ctrl;
        public IModelEntity presetTarget => ctrl?.presetTarget;
        public IAttackSource  fxSource => ctrl?.fxSource;
        public int totalHitCount => ctrl?.totalHitCount ?? 0;
        public int fxIndex => ctrl?.fxIndex ?? 0;
        public bool bulletEliminator => ctrl?.vo?.bulletEliminator ?? false;
        #endregion

        #region 派生类函数 ( 若添加成员需要拷贝 )

        /// <summary>
        /// newTargets, workData and timeScaleType are not copied. potentialTargets is shared by
        /// reference, targets are added into the destination's set, and keyholds are copied into
        /// the destination's own instance.
        /// </summary>
        protected void CopyTo(FireFxInput dst)
        {
            dst.root      = root;
            dst.ctrl      = ctrl;
            dst.now       = now;
            dst.currentTarget = currentTarget;

            dst._prevFireTime = this._prevFireTime;
            dst.maxTargets = maxTargets;

            foreach (var t in targets)
            {
                dst.targets.Add(t);
            }
            
            dst.keyholds.Copy(keyholds);
            
            dst.potentialTargets = potentialTargets;
            dst.hitCount         = hitCount;
            dst.hitIndex         = hitIndex;
            dst.maxHit           = maxHit;
            dst.bulletLife       = bulletLife;
        }

        /// <summary>
        /// Builds a base FireFxInput; subclasses override this to create their own type and fill it
        /// through CopyTo.
        /// </summary>
        public virtual FireFxInput Clone()
        {
            var r = new FireFxInput();
            CopyTo(r);
            return r;
        }

        #endregion

        public virtual void AddTimeScale(TimeScaleData val)
        {
            ctrl.AddTimeScale(val);
        }

        public virtual void PopTimeScale()
        {
            ctrl.PopTimeScale();
        }

        public virtual TimeScale GetTimeScale()
        {
            // The time scale is resolved at the current value of now.
            return ctrl.GetTimeScale(now);
        }

        #region 命中相关


        //================= 额外信息管理 ========================================
        
        #region 通过关键字判断执行条件
        public static bool IsValid(IModelEntity t, IModelEntity host, Relation relation, bool isExecute)
        {
            // A target must be active and visible, not in Back or Plot mode, and in Execute mode
            // only when isExecute is set. The host's relation to it must also share at least one
            // bit with relation.
            if (!t.active) return false;
            if (!t.visible) return false;
            if (t.mode == ActionMode.Back) return false;
            if (t.mode == ActionMode.Plot) return false;
            if (t.mode == ActionMode.Execute && !isExecute) return false;
            var r = host.GetRelationTo(t);
            if ((r & relation) == 0) return false;
            return true;
        }

        #endregion
        
        public void CheckDodge(List<IModelEntity> con, Relation relation)
        {
            // Nothing is removed outside fightable environments or for relations without the Enemy
            // bit.
            if (!ctrl.enirorment.fightable) return;

            // 不是敌人不会触发闪避计数
            if ((relation & Relation.Enemy) == 0) return;
            
            // Iterating backward keeps RemoveAt from skipping entries.
            for (var i = con.Count - 1; i >= 0; i--)
            {
                var hit = con[i];
                if (BridgeSkillUtils.CheckDodge(host.id, hit.id))
                {
                    con.RemoveAt(i);
                }
            }
        }

        public void CheckHitProof(IList<IModelEntity> list, Relation relation, HitSearchArea area)
        {
            if (!ctrl.enirorment.fightable) return;

            int count = list.Count;
            if (count == 0) return;

            // One context is reused for every entity; removed is cleared before each call, so each
            // entity's handlers decide on their own.
            var context = new HitContext()
            {
                relation = relation,
                input    = this,
                attacker = host,
                searchArea = area
            };
            
            while (--count >= 0)
            {
                var m = context.current = list[count];
                context.removed = false;
                m.hitProofCollection.OnHit(HitPhase.OnSearch, ref context);
                if (context.removed)
                {
                    list.RemoveAt(count);
                }
            }
        }

        #region 搜索

        public void SearchTarget(in SightAgent agent, in SightData sight, Relation r, bool isExecute, IList<IModelEntity> to)
        {
            if (!ctrl.enirorment.fightable) return;
            // Results are appended to the list passed as to, which is not cleared first; the
            // validity filter below also runs over any entries already in it.
            var sch  = new SightSearch()
            {
                aoi         = host.aoi,
                agent       = agent,
                searchRange = 10, // 这个是实际范围外的提取，另外配置策划可以配置一些数据指定抽取范围
                work = SightWork.Hit,
            };
            sight.GetInsight(in sch, to);

            if (potentialTargets != null)
            {
                sight.GetInsight<IModelEntity>(agent, this.potentialTargets, to, SightWork.Hit);
            }

            for (var i = to.Count - 1; i >= 0; i--)
            {
                if (!IsValid(to[i], host, r, isExecute)) to.RemoveAt(i);
            }

            // Search shapes are recorded only for FxFireRunner controllers while sight debugging
            // is on.
            if (ctrl is FxFireRunner r2 && FxFireRunner.sightMode != SightDebug.None)
            {
                r2.searchRanges.Add(new SearchRangeDebuger() { center = agent.pos, orient = agent.orient, sight = sight });
            }
        }

        #endregion

        public int AddToTargets(IList<IModelEntity> src)
        {
            if (!ctrl.enirorment.fightable) return 0;
            int count = 0;
            // Example: with maxHit 2 and three new entities, the first two are added and 2 is
            // returned. The third is not recorded in targets, so a later call can still add it.
            int total = maxHit <= 0 ? int.MaxValue : maxHit;
            foreach (var i in src)
            {
                if (!targets.Contains(i.id))
                {
                    targets.Add(i.id);
                    newTargets.Add(i);
                    count++;
                    if (count >= total) break;
                }
            }

            return count;
        }

        #endregion

        /// <summary>
        ///  增加目标 锁定才回加命中计数
        ///  锁定时做额外的使用统计
        /// </summary>
        /// <param name="m"></param>
        public virtual void AppendTarget(IModelEntity m)
        {
            if (!ctrl.enirorment.fightable) return;
            
            var id = m.id;
            int hit;
            // Keeps a per-id count on the controller of how many times each entity was appended,
            // starting at 1.
            if (ctrl.targetHit.TryGetValue(id, out hit))
            {
                hit = ctrl.targetHit[id] = hit + 1;
            } else
            {
                ctrl.targetHit.Add(id, 1);
            }

            // Hook for subclasses; it does nothing here.
            OnTargetAdd(m);
        }

        protected virtual void OnTargetAdd(IModelEntity en)
        {
        }
        
        public bool TimeUp(TimeScaleType scaleType, float time, ref double prevtime, ref double pass)
        {
            GetTimeScale().CalcTime(now, scaleType, ref prevtime, ref pass);
            // The comparison is strictly greater, so a pass equal to time is not yet up.
            return pass > time;
        }

        public void DestroyBullet(SightData sight)
        {
            if (bulletEliminator)
            {
                // The agent comes straight from the host, without any orientation offset the
                // caller used for its own search.
                var a = SightAgent.Agent(host);
                DestroyBullet(host, in a, in sight);
            }
        }

        public static void DestroyBullet(IModelEntity host, in SightAgent a, in SightData sight)
        {
            using (var _x = new RecycleListVO<IBullet>())
            {
                var con = _x.list;
                // Searches with CanSee work rather than Hit work.
                var sch = new SightSearch()
                {
                    agent = a, aoi = host.aoi,
                    work  = SightWork.CanSee
                };
                sight.GetInsight<IBullet>(sch, con);
                int get_bullet = con.Count;
                while (--get_bullet >= 0)
                {
                    var bt = con[get_bullet];
                    // A bullet is marked for disposal only if it is a flying bullet, its
                    // controller and owner exist, and its owner is an enemy of host; all other
                    // bullets are left alone.
                    if (!bt.isFlyBullet) continue;

                    var bc = bt.controller;
                    if (bc == null) continue;
                    // 发射子弹的阵营是否与当前技能的发射者敌对
                    var em = bc.host;
                    if (em == null) continue;
                    if ((host.GetRelationTo(em) & Relation.Enemy) == 0) continue;

                    // 标记子弹死亡
                    bt.MarkWillDispose();
                }
            }
        }

        public void Dispose()
        {
            if (keyholds != null)
            {
                keyholds.Dispose();
                keyholds = null;
            }
            
            // Work data returns to the root only when both exist; targets and newTargets are not
            // cleared here.
            if (workData != null && root != null)
            {
                root.BackWorkData(workData);
                workData = null;
            }

            root         = null;
            _prevFireTime = -1;
        }
    }
}
