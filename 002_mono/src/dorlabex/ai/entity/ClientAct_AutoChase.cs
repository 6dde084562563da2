/*
 * Chases the entity's current target until it is within the maximum range of the next queued
 * attack. Start reads the pinned centre, the target in the slot named by the target field and the
 * next AttackVO. It fails if any of these is missing, completes at once if the target is already
 * in range, and otherwise starts a ChaseRunner. The context itself acts as the runner's
 * destination calculator (the target's live position) and its arrival check (distance within the
 * attack range). MoveNext aborts if the target goes away or the entity strays past the range from
 * the pinned centre.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.ai.machine.vo;
using game.ai.runner;
using game.lua;
using game.mono.range;
using game.physic;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using pure.utils.animation;
using UnityEngine;

namespace dorlabex.ai.entity
{
    public class ClientAct_AutoChase : CpxAction
    {
        /// <summary>
        /// interval and threshold are passed unchanged to the ChaseRunner's Set, together with
        /// true.
        /// </summary>
        public float interval;
        /// <summary>
        /// threshold is passed to the ChaseRunner's Set alongside interval.
        /// </summary>
        public float threshold;
        /// <summary>
        /// This selects which target slot is chased, and which slot abort clears.
        /// </summary>
        public TargetType target;
        class Context : RpxContext, IArriveDeterminat, IDestinyCaculator
        {
            ChaseRunner _runner;
            IModelEntity _target;
            IModelEntity _model;
            AttackVO _vo;
            /// <summary>
            /// _autoRange limits distance from the pinned centre, while _voRange is the attack
            /// reach that counts as arrival.
            /// </summary>
            float _autoRange;
            float _voRange;
            TargetType _etype;
            Vector3 _pinCenter;
            internal void Start(CpxInput input, ClientAct_AutoChase def)
            {
                _etype = def.target;
                _model = input.GetEntity<IModelEntity>();
                if (!BrigeAutoFight.GetAutoCener(_model, out _pinCenter))
                {
                    this.status = CompStatus.FAILURE;
                    return;
                }
                _target = _model.targets.Get(def.target);
                _autoRange = BrigeAutoFight.GetRange();

                if (_target == null)
                {
                    this.status = CompStatus.FAILURE;
                    return;
                }
                _vo = _model.attackCollection.next;

                if (_vo == null)
                {
                    this.status = CompStatus.FAILURE;
                    return;
                }

                _voRange = _vo.maxRange;

                // With maxRange 3 and distance 2.5, the chase completes without moving.
                if (_model.DistanceTo(_target) <= _voRange)
                {
                    this.status = CompStatus.COMPLETE;
                    return;
                }

                default(AnimatorSetJob).SetBool(_model, AnimatorType.IsRunning, true);
                // The runner asks this context for the destination and the arrival test.
                _runner = ChaseRunner.Get()
                    .Set(_model, _target)
                    .SetDestinyCalculator( this )
                    .SetReachCheck(this)
                    .Set(def.interval, def.threshold,true);
                _runner.Enter();
                this.status = CompStatus.RUNING;
            }

            /// <summary>
            /// Besides failing, abort empties the attack queue and clears the target slot, so both
            /// stay empty after the chase gives up.
            /// </summary>
            void abort()
            {
                status = CompStatus.FAILURE;
                _model.attackCollection.Clear();
                _model.targets.Set(_etype, null);
                _target = null;
                _vo = null;
                clear_runner();
            }

            internal void MoveNext(double now)
            {
                if (status != CompStatus.RUNING) return;


                if (_target == null || _target.willDispose || !_target.active)

                {
                    abort();
                    return;
                }

                // This uses the full 3D distance. With range 10, a position 10.5 from the centre
                // aborts the chase.
                if ((_model.position - _pinCenter).magnitude > _autoRange)
                {
                    abort();
                    return;
                }
                

                _runner.Tick(now);
                
                
                
                if (_runner.Done)
                {
                    status = CompStatus.COMPLETE; 
                }
            }

            private void clear_runner()
            {
                if (_runner != null)
                {
                    _runner.Exit();
                    _runner = null;
                }
            }


            protected override void Clean()
            {
                // The target's last known position is written into the queued attack before the
                // target reference is dropped.
                if (_vo != null && _target != null)
                {
                    _vo.position = _target.position;
                }
                
                _target = null;
                clear_runner();
                if (_model != null)
                {
                    default(AnimatorSetJob).SetBool(_model, AnimatorType.IsRunning, false);
                }
            }

            bool IArriveDeterminat.IsArrive()
            {
                // Arrival uses the same test as the in-range check in Start.
                return _model.DistanceTo(_target) <= _voRange;
            }

            void IArriveDeterminat.PathDestiniy(Vector3 dst)
            {
                
            }

            Vector3 IDestinyCaculator.Caculate(ChaseRetry retry)
            {
                // The retry argument is ignored, and the live position lets the chase follow a
                // moving target.
                return _target.position;
            }
        }

        protected override void OnStart(CpxInput input, CpxOutput output)

        {
            var cxt = GetContext<Context>(input);
            cxt.Start(input,this);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var cxt = GetContext<Context>(input);
            cxt.MoveNext(input.now);
            return cxt.status.Get();
        }


        protected override void OnStop(CpxInput input, CpxOutput output)
        {
            base.OnStop(input, output);
            
            // The running animation is switched off whenever the action stops.
            default(AnimatorSetJob).SetBool(input.entity as IModelEntity, AnimatorType.IsRunning, false);
        }
    }
}
