/*
 * Condition nodes for fire-effect behavior trees test the host, the time since the previous fire
 * or the last hit result, and search nodes fill or prune input.newTargets. Each node decides once
 * in OnStart and stores COMPLETE or FAILURE in its DefaultContext. OnUpdate then maps COMPLETE to
 * Success and anything else to Failure, so the verdict never changes while the node runs. The
 * search nodes gather candidates into a temporary list that is disposed at the end of its using
 * block, after AddToTargets has been called with it.
 */
using pure.database;
using pure.database.tree;
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using game.mono.range;
using pure.utils.mathTools;
using pure.utils.memory;
using game.manager;
using pure.stateMachine;

namespace game.ai.firefx {
    public abstract class FirefxCondition : BehaviorTree<FireFxInput, FireFxOutput> { }
    
    [Tree("fx:is_host")]
    public sealed class FireFxCon_IsHost : FirefxAction {
        /// <summary>
        /// compare sets the polarity: true passes for a host and false passes for a non-host.
        /// </summary>
        public bool compare;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            GetContext<DefaultContext>(input).status = (input.host.isHost == compare) ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        /// <summary>
        /// Reads back the status written by OnStart, and any status other than COMPLETE yields
        /// Failure.
        /// </summary>
        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return (GetContext<DefaultContext>(input).status != CompStatus.COMPLETE) ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }

    [Tree("fx:con_time_to_prev_firetime")]
    public sealed class FireFxCon_TimeToPrevFireTime : FirefxAction {
        public pure.utils.enumeration.ValueCompareType method;
        public float value;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            // Elapsed time since the previous fire, in the units of input.now; e.g. now 5.2 and
            // prevFireTime 4.0 give 1.2, which is then compared against value using method.
            double duration = (input.now - input.prevFireTime);
            GetContext<DefaultContext>(input).status = (duration.Compare(value, method)) ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return (GetContext<DefaultContext>(input).status != CompStatus.COMPLETE) ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }
    
    [Tree("fx:screen_target", ScriptUsage.editor)]
    public sealed class FireFxCon_SearchTarget : FirefxAction {
        public BuffPropertySource rangeSource;
        public SightData sightData;
        public Relation mode;
        public bool isExecute;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            // filter *= rebinds only the local, so the sightData field itself is never rescaled
            // between runs.
            var filter = sightData;
            if ((rangeSource & BuffPropertySource.Buff) != 0) {
                filter *= input.ctrl.fireRangeMul;
            }
            search(input, filter, mode, isExecute);
            // Succeeds when input.newTargets holds at least one entry after the search.
            GetContext<DefaultContext>(input).status = (input.newTargets.Count > 0) ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        /// <summary>
        /// The steps run in a fixed order: gather candidates by sight and relation, run hit-proof
        /// checks against the host's position, orientation and sight, run dodge checks, pass what
        /// remains in the list to AddToTargets, then call DestroyBullet with the same sight.
        /// </summary>
        private static void search(FireFxInput input, in SightData sight, Relation r, bool isExecute) {
            using (RecycleListVO<IModelEntity> list = default) {
                var host = input.host;
                input.SearchTarget(SightAgent.Agent(host), sight, r, isExecute, list.list);
                input.CheckHitProof(list.list, r, new HitSearchArea {
                    position = host.position,
                    orient = host.orientation,
                    sight = sight
                });
                input.CheckDodge(list.list, r);
                input.AddToTargets(list.list);
                input.DestroyBullet(sight);
            }
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return (GetContext<DefaultContext>(input).status != CompStatus.COMPLETE) ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }

    [Tree("fx:search_summon")]
    public sealed class FireFxCon_SearchSummon : FirefxAction {
        public SightData sightData;

        /// <summary>
        /// Gathers two groups in sight of the host for hitting: active entities whose Follow target
        /// slot holds the host's id, then active entries of input.potentialTargets; neither group
        /// is filtered by relation.
        /// </summary>
        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            var sd = sightData;
            var host = input.host;
            var hostId = host.id;

            using (RecycleListVO<IModelEntity> list = default) {
                //找出召唤物
                foreach (var iEntity in EntityManager.everyOne) {
                    if (!(iEntity is IModelEntity entity))
                        continue;
                    if (!entity.active)
                        continue;
                    if (entity.targets.GetSlot(TargetType.Follow) != hostId)
                        continue;
                    if (!sd.InSight(host, entity, SightWork.Hit))
                        continue;
                    list.list.Add(entity);
                }
                //找出目标
                var targets = input.potentialTargets;
                // A null potentialTargets array skips the second group.
                if (targets != null) {
                    for (var i = 0; i < targets.Length; i++) {
                        var target = targets[i];
                        if (!target.active) continue;
                        if (!sd.InSight(host, target, SightWork.Hit)) continue;
                        list.list.Add(target);
                    }
                }
                input.AddToTargets(list.list);
            }
            GetContext<DefaultContext>(input).status = (input.newTargets.Count > 0) ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return (GetContext<DefaultContext>(input).status != CompStatus.COMPLETE) ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }

    [Tree("fx:remove_target")]
    public sealed class FireFxCon_RemoveTarget : FirefxAction {
        public BuffPropertySource rangeSource;
        public SightData sightData;
        public Relation mode;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            var sd = sightData;
            if ((rangeSource & BuffPropertySource.Buff) != 0) {
                sd *= input.ctrl.fireRangeMul;
            }
            // newTargets.RemoveOn is given this filter, and afterwards the node succeeds only if
            // newTargets is still non-empty.
            var filter = new remove_filter {
                sd = sd,
                me = input.host,
                mode = mode,
            };
            input.newTargets.RemoveOn(filter);
            GetContext<DefaultContext>(input).status = (input.newTargets.Count > 0) ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return (GetContext<DefaultContext>(input).status != CompStatus.COMPLETE) ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }

        /// <summary>
        /// Check returns true only when the host's relation to v shares a bit with mode and v is in
        /// sight for hitting; a relation outside mode returns false before any sight test.
        /// </summary>
        struct remove_filter : ArrayUtils.ICheck<IModelEntity> {
            public SightData sd;
            public IModelEntity me;
            public Relation mode;

            public bool Check(IModelEntity v) {
                if ((mode & me.GetRelationTo(v)) == 0) {
                    return false;
                }
                return sd.InSight(me, v, SightWork.Hit);
            }
        }
    }

    
    [Tree("fx:is_kill_hit")]
    public sealed class FireFxCon_IsKillHit : FirefxAction {
        /// <summary>
        /// Setting compare to false inverts the test, so the node passes when the last hit did not
        /// kill.
        /// </summary>
        public bool compare;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            GetContext<DefaultContext>(input).status = output.result.isTargetDead == compare ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return (GetContext<DefaultContext>(input).status != CompStatus.COMPLETE) ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }
    
    [Tree("fx:is_double_hit")]
    public sealed class FireFxCon_IsDoubleHit : FirefxAction {
        /// <summary>
        /// Same polarity rule as is_kill_hit, applied to the isDoubleHit flag of output.result.
        /// </summary>
        public bool compare;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            GetContext<DefaultContext>(input).status = output.result.isDoubleHit == compare ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return (GetContext<DefaultContext>(input).status != CompStatus.COMPLETE) ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }
}
