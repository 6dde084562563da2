/*
 * Keeps an assist npc at a fixed offset from the entity it follows, using a pooled chase runner
 * that asks this action's context where to go and whether it has arrived. Start reads the follow
 * target, computes the offset once from the assist data, and enters the runner. Each update ticks
 * the runner and completes when it reports Done. The destination is recomputed as the target
 * position plus that offset, and arrival means being within one unit of the last forecast point.
 */
using System;
using game.ai.entity;
using game.ai.runner;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.ai.machine
{
    [CpxAction("ai:assistFollow")]
    public class AIAct_FollowTarget : CpxAction
    {
        public float interval;
        public float threshold;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Start(input, interval, threshold);
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.OnUpdate(input.now);
            return ctx.status.Get();
        }

        private class Context : RpxContext, IDestinyCaculator, IArriveDeterminat
        {
            private ChaseRunner _runner;
            private IModelEntity _target;
            private AssistData _assist;
            private Vector3 _forcast;
            private Vector3 _offset;
            private IModelEntity _self;
            internal void Start(CpxInput input, float interval, float threshold)
            {
                _self = input.GetEntity<IModelEntity>();
                // Empties the current target slot; the target comes from the separate follow slot
                // on the next line.
                _self.targets.Set(TargetType.Current, null);
                _target = _self.targets.Get(TargetType.Follow);
                _assist = _self.data.assist;
                // Only entities with assist data can run this; others throw at start.
                if (_assist == null) {
                    throw new Exception("follow only use for npc");
                }

                // The context acts as both the destination calculator and the arrival check, so
                // the runner's goal follows the target's live position.
                _runner = ChaseRunner.Get().Set(_self, _target).SetDestinyCalculator(this).SetReachCheck(this).Set(interval, threshold, true);
                // The offset is fixed at start. For example, an assist position of (5,0,2) with
                // the target at (3,0,0) gives (2,0,2), and that offset is kept while the target
                // moves.
                _offset = _assist.CalcPosition(_self, _target) - _target.position;
                _runner.Enter();
                status = CompStatus.RUNING;
            }
            internal void OnUpdate(double now)
            {
                if (status == CompStatus.RUNING)
                {
                    _runner.Tick(now);
                    if (_runner.Done) {
                        clear_runner();
                        status = CompStatus.COMPLETE;
                    }
                }
            }

            private void clear_runner()
            {
                if (_runner!=null)
                {
                    _runner.Exit();
                    // Zeroes both velocities so the npc stops rather than keeping its last
                    // movement once the runner is released.
                    _self.velocity = Vector3.zero;
                    _self.preferVelocity = Vector3.zero;
                    _runner = null;
                }
            }

            protected override void Clean() {
                clear_runner();
                _self = null;
                _assist = null;
                _target = null;
            }

            Vector3 IDestinyCaculator.Caculate(ChaseRetry retry) {
                // The forecast is stored so that IsArrive measures against the same point the
                // runner was given.
                _forcast = _target.position + _offset;
                return _forcast;
            }

            bool IArriveDeterminat.IsArrive() {
                // Compares the squared distance with 1, which means within one unit of the
                // forecast point.
                return (_forcast - _self.position).sqrMagnitude <= 1f;
            }

            void IArriveDeterminat.PathDestiniy(Vector3 dst) {
                // A path destination reported by the runner replaces the forecast, so arrival is
                // measured against it until the next Caculate call.
                _forcast = dst;
            }

        }
    }
}
