/*
 * Applies one fire-fx hit to a target as a runner attached to that entity. Setup happens through
 * the chained setters. `OnHit` then attaches the runner to the target and appends the target to
 * the input. `Enter` runs the target's hit proofs and evaluates the node's child trees. If they do
 * not fail, it turns the fight result into a hit reaction: a dead-mode switch while the target's
 * hit-skip buff is active, otherwise a full `HitInfo` through `fire_hit`. Trees that are still
 * running keep going through `Tick` until they finish and the runner detaches itself.
 */
using System;
using System.Collections.Generic;
using game.ai.auxliliary;
using game.ai.entity.handler.dnf;
using game.ai.firefx;
using game.ai.machine;
using game.ai.machine.vo;
using game.ai.personality.message;
using game.lua;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.entity
{
    /// <summary>
    /// child<HitRunner><FireFxInput,FireFxOutput>
    /// </summary>
    public class HitRunner: IAuxInternalTick, IBTRunner, IRunner
    {
        private FireFxInput _input;
        private FireFxOutput _output;

        private IModelEntity _entity;
        private IModelEntity _attacker;

        private readonly FirefxAction _node;
        /// <summary>
        /// The fly flag and power decide whether a knock-away push is added in `get_hitaway`.
        /// </summary>
        private bool _hitFly;
        private float _hitPower;
        private float _stun;
        private float _flyStun;

        /// <summary>
        /// When set, `Enter` calls `EndFight` on the output after the tree succeeds or is still
        /// running.
        /// </summary>
        private bool _forceFight;
        public bool Done { get; private set; }
        public int runnerId { get; private set; }
        public int sourceId { get; private set; }
        public string sourceKey { get; private set; }

        private IModelEntity _target;
        private RpxController _rpx;
        public HitRunner(FirefxAction src)
        {
            _node = src;
        }
        public HitRunner SetFly(bool fly, float power)
        {
            _hitFly = fly;
            _hitPower = power;
            return this;
        }
        /// <summary>
        /// The input and output are cloned so this runner's tree state and result stay apart from
        /// the caller's. The work data is taken from the root of the original input.
        /// </summary>
        public HitRunner SetInput(FireFxInput input, FireFxOutput output)
        {
            _input = input.Clone();
            _output = output.Clone();
            _output.ResetForHitRunner();
            _input.workData = input.root.GetWorkData();
            return this;
        }
        public HitRunner SetStun(float stun, float flyStun)
        {
            _stun = stun;
            _flyStun = flyStun;
            return this;
        }
        /// <summary>
        /// `me` is the attacker; `target` is the entity that will receive the hit.
        /// </summary>
        public HitRunner SetTarget(IModelEntity me, IModelEntity target)
        {
            _attacker = me;
            _target = target;
            return this;
        }
        public HitRunner SetForceFight(bool value)
        {
            _forceFight = value;
            return this;
        }
        /// <summary>
        /// `AppendTarget` reads `_entity`, which is assigned only through `IAuxiliary.SetEntity`.
        /// </summary>
        internal void OnHit()
        {
            _target.Attach(this);
            _input.AppendTarget(_entity);
        }
        /// <summary>
        /// An owner that is not an `IModelEntity` leaves `_entity` null. An owner without a runtime
        /// controller throws here rather than failing later in `fire_hit`.
        /// </summary>
        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
            if (_entity != null)
            {
                _rpx = _entity.runtimeController;
                asset_rpx();
            }
        }

        private void asset_rpx()
        {
            if (_rpx == null)
            {
                throw new Exception(string.Format("{0} has no runtime control, mode= {1}",_entity.name, _entity.mode));
            }
        }

        private void run_hitproof()
        {
            HitContext ctx;
            ctx= new HitContext();
            ctx.attacker = _attacker;
            ctx.input = _input;
            ctx.output = _output;
            _entity.hitProofCollection.OnHit(HitPhase.OnBeforeHit, ref ctx);
        }
        /// <summary>
        /// A `Failure` from the child trees ends the runner before any hit is applied. `Success`
        /// and `Running` both apply the hit once. Only `Success` detaches the runner at the end of
        /// `Enter`.
        /// </summary>
        public void Enter()
        {
            sourceId = _input.root.treeSourceId;
            sourceKey = _input.root.treeSourceKey;
            runnerId = _attacker.runtimeId;
            TreeFactory.StartWatch(this);
            // The current target must be set before the trees run, so the tree nodes act on this
            // entity.
            _input.currentTarget = _entity;
            run_hitproof();
            BehaviorStatus status = update_tree(_node, _input, _output);
            if (status == BehaviorStatus.Failure)
            {
                _entity.Detach(this);
                Done = true;
                return;
            }

            if (_forceFight)
            {
                _output.EndFight(_input, _entity);
            }
            double time = _entity.time.time;
            // While the target's `skipHitDuetime` is later than its current time, no hit reaction
            // is played. Only a death is recorded, through `bypass_hit`.
            if (_entity.buffCollection.skipHitDuetime > time)
            {
                bypass_hit();
            }
            else
            {
                fire_hit();
            }

            if (status != BehaviorStatus.Running)
            {
                Done = true;
                _entity.Detach(this);
            }
        }
        private void fire_hit()
        {
            // A dodge cancels the hit only when the target did not die.
            FightResult ret = _output.result;
            if (!ret.isTargetDead)
            {
                if (ret.isDodge)
                {
                    return;
                }
            }
            if (_entity.mode != ActionMode.Dead)
            {
                // A preset `hitInfo` on the output is reused. Otherwise a fresh one is built.
                // Either way the runner's stun and the result's stun speed are applied.
                HitInfo info = _output.hitInfo ?? new HitInfo().SetAttacker(_attacker).SetSelf(_entity).SetStun(_stun, _flyStun);
                info.SetStun(_stun, _flyStun).SetStunSpeed(ret.stunSpeed);
                if (ret.isTargetDead)
                {
                    info = get_killed(info);
                }
                else if (ret.isCritical)
                {
                    info = get_hit(info);
                }
                // A fresh `HitInfo` starts with source `None`. A plain non-critical hit without a
                // preset source therefore plays no reaction and fires no trigger, but it still
                // sends the attack message.
                if (info.source != HitSource.None)
                {
                    // The entity's attack collection is cleared and the on-hit trigger is set only
                    // when the hit collection accepted the new reaction.
                    if (_entity.hitCollection.Add(info))
                    {
                        _entity.attackCollection.Clear();
                        _entity.runtimeController.GetParam()
                            .SetTrigger(AIMachineParameter.TRIGGER_ON_HIT);
                    }
                }
                new Message_Attack().Set(_attacker, _entity).Notify();
                if (!ret.isTargetDead)
                {
                    _entity.Attach(Aux_HitColor.Get());
                }

                if (ret.isHostDead)
                {
                    on_attacker_dead();
                }
            }
        }

        /// <summary>
        /// When the attacker died from the exchange, it gets a deadly hit from the target with zero
        /// stun. The attack collection is cleared and the trigger is set on the same condition as
        /// for the target.
        /// </summary>
        private void on_attacker_dead()
        {
            HitInfo info = new HitInfo().SetAttacker(_entity).SetSelf(_attacker).SetStun(0, 0).SetDead(true);
            if (_attacker.hitCollection.Add(info))
            {
                _attacker.attackCollection.Clear();
                _attacker.runtimeController.GetParam().SetTrigger(AIMachineParameter.TRIGGER_ON_HIT);
            }
        }

        /// <summary>
        /// This mirrors the dodge rule in `fire_hit`. Only a target death changes anything, by
        /// switching the mode to `Dead` directly.
        /// </summary>
        private void bypass_hit()
        {
            FightResult ret = _output.result;
            if (!ret.isTargetDead)
            {
                if (ret.isDodge)
                {
                    return;
                }
            }
            if (ret.isTargetDead)
            {
                _entity.mode = ActionMode.Dead;
            }
        }

        /// <summary>
        /// A critical hit becomes a knock-away only if the state machine's `CAN_HIT` parameter is
        /// true and the entity's hit mode includes `Hit`. Otherwise the info is returned unchanged.
        /// </summary>
        private HitInfo get_hit(HitInfo info)
        {
            if (!_entity.runtimeController.GetParam().GetBool(AIMachineParameter.CAN_HIT))
            {
                return info;
            }
            if ((_entity.data.hitMode & HitMode.Hit) == 0)
            {
                return info;
            }
            info = get_hitaway(info);
            return info;
        }

        private HitInfo get_killed(HitInfo info)
        {
            info.SetDead(true).SetSource(HitSource.Hit);
            IAux_Data data = _entity.data;
            // The death knock-away happens when `nextRandom` is at or below `dieAwayPossibility`.
            // `get_hitaway` changes `info` in place, so its return value is not needed.
            if (_entity.nextRandom <= data.dieAwayPossibility)
            {
                get_hitaway(info);
            }
            return info;
            
        }
        private HitInfo get_hitaway(HitInfo info)
        {
            IAux_Data data = _entity.data;
            if (!_hitFly)
            {
                return info;
            }

            if ((data.hitMode & HitMode.Fly) == 0)
            {
                return info;
            }
            IAuxPhysic physic = _entity.physic;
            if (physic != null)
            {
                // The push length is the ratio of hit power to body weight, played as a linear
                // 0.1-second tween. For example, power 6 against weight 2 pushes 3 units. A push
                // only happens when the power is strictly greater than the weight. Passing buff -1
                // keeps any collide buff already assigned.
                if (physic.weight < _hitPower)
                {
                    float weight = _hitPower / physic.weight;
                    info.SetSource(HitSource.Hit | HitSource.Move | HitSource.Fly)
                        .SetTween(0.1f, EaseType.Linear)
                        .SetPush(weight, -1);
                }
            }
            return info;
        }
        /// <summary>
        /// The children are evaluated in order, and children already `COMPLETE` for this input are
        /// skipped. A `Success` moves on to the next child. `Running` or `Failure` stops the loop
        /// and is returned as is. When every child is complete or succeeds, the result is
        /// `Success`. Any other status throws.
        /// </summary>
        private static BehaviorStatus update_tree(FirefxAction node, FireFxInput input, FireFxOutput output)
        {
            for (int i = 0, iMax = node.numChildren; i < iMax; i++)
            {
                BehaviorTree<FireFxInput, FireFxOutput> child = node.GetChildAt(i);
                if (child.GetStatus(input) != CompStatus.COMPLETE)
                {
                    BehaviorStatus status = child.Update(input, output);
                    switch (status)
                    {
                        case BehaviorStatus.Success:
                            continue;
                        case BehaviorStatus.Running:
                        case BehaviorStatus.Failure:
                            return status;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
            return BehaviorStatus.Success;
        }
        /// <summary>
        /// Ticks continue the same child sequence with the new time. Because completed children are
        /// skipped, each tick resumes at the first child that has not finished.
        /// </summary>
        void ITicker.Tick(double now)
        {
            _input.now = now;
            BehaviorStatus status = update_tree(_node, _input, _output);
            if (status != BehaviorStatus.Running)
            {
                _entity.Detach(this);
                Done = true;
            }
        }
        /// <summary>
        /// This disposes the cloned input and output that the runner owns, then stops the tree
        /// watch started in `Enter`.
        /// </summary>
        public void Exit()
        {
            if (_input != null)
            {
                _input.Dispose();
            }
            if (_output != null)
            {
                _output.Dispose();
            }
            TreeFactory.StopWatch(this);
        }

        void IRunner.Pause()
        {
        }
        void IRunner.Resume()
        {
        }
        void IBTRunner.CollectRunningInformation(Dictionary<int, TreeCore> to)
        {
            if (_node == null)
            {
                return;
            }

            // Every node under this runner that the work data marks as running is reported by its
            // hierarchy id. Ids already in `to` are left as they are.
            _node.Foreach(o =>
            {
                if (_input.workData.GetStatus(o.hierarchyId) == CompStatus.RUNING)
                {
                    if (!to.ContainsKey(o.hierarchyId))
                    {
                        to.Add(o.hierarchyId, o);
                    }
                }
            }, true);
        }
    }
}
