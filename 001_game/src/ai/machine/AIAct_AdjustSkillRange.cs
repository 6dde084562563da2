/*
 * Moves the entity back out to the minimum range of its next queued attack when it stands too
 * close to its current target. Start checks the preconditions and picks one passable retreat
 * point. It then hands that point to a ChaseRunner, with the Context acting as both the runner's
 * destination calculator and its arrival check. Each update ticks the runner and stops once the
 * runner finishes or the distance reaches the minimum range.
 */
using UnityEngine;
using pure.database.tree;
using pure.stateMachine.machine;
using game.ai.entity;
using game.ai.runner;
using pure.behavior;

namespace game.ai.machine
{
    [CpxAction("ai:adjustSkillRange")]
    public sealed class AIAct_AdjustSkillRange : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            Context ctx = GetContext<Context>(input);
            ctx.Start(input.GetEntity<IModelEntity>());
        }
        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            Context ctx = GetContext<Context>(input);
            ctx.Tick(input.now);
            return ctx.status.Get();
        }

        private sealed class Context : RpxContext, IArriveDeterminat, IDestinyCaculator
        {
            private ChaseRunner _runner;
            private IModelEntity _target;
            private float _min;
            private Vector3 _newPos;
            private IModelEntity _model;
            internal void Start(IModelEntity me)
            {
                this._model = me;
                var vo = _model.attackCollection.next;
                if (vo == null)
                {
                    this.status = CompStatus.FAILURE;
                    return;
                }
                this._target = _model.targets.Get(TargetType.Current);
                if (this._target == null)
                {
                    this.status = CompStatus.FAILURE;
                    return;
                }
                this._min = vo.minRange;
                // Being at or beyond minRange means there is nothing to adjust, so the action
                // fails at once. For example, with minRange 3, a distance of 4 fails here and a
                // distance of 2 continues.
                if (_model.DistanceTo(_target) >= _min)
                {
                    this.status = CompStatus.FAILURE;
                    return;
                }
                // The retreat point is computed only here, and Caculate hands back this same
                // _newPos on every request.
                if (!tryget_position(out _newPos))
                {
                    this.status = CompStatus.FAILURE;
                    return;
                }
                this._runner = ChaseRunner.Get()
                    .Set(_model, _target)
                    .SetDestinyCalculator(this)
                    .SetReachCheck(this)
                    .Set(0, 0, false);

                _runner.Enter();
                this.status = CompStatus.RUNING;
            }
            internal void Tick(double now)
            {
                if (this.status == CompStatus.RUNING)
                {
                    _runner.Tick(now);
                    if (_runner.Done)
                    {
                        this.status = CompStatus.FAILURE;
                    }
                    // Both ways of ending set FAILURE, including the case where the range has been
                    // restored, so this action never reports Success.
                    if (_model.DistanceTo(_target) >= _min)
                    {
                        this.status = CompStatus.FAILURE;
                    }
                }
            }

            /// <summary>
            /// Searches the model's nav scene for a passable spot. The search starts at the
            /// target's position, runs along the direction from the target toward the model, and
            /// uses the model's radius plus minRange as the distance.
            /// </summary>
            private bool tryget_position(out Vector3 p)
            {
                var scene = _model.navScene;
                var t = _model.position - this._target.position;
                return scene.TryScreenPassable(_target.position, t, _model.radius + this._min, out p);
            }

            protected override void Clean()
            {
                // The runner is exited here because this class has no OnStop of its own.
                if (_runner != null)
                {
                    this._runner.Exit();
                    this._runner = null;
                }
                _model = null;
                _target = null;
            }

            public bool IsArrive()
            {
                return _model.DistanceTo(_target) >= this._min;
            }

            void IArriveDeterminat.PathDestiniy(Vector3 dst)
            {
                
            }

            public Vector3 Caculate(ChaseRetry retry)
            {
                // A BlockOut retry also marks the Context as failed, which the next OnUpdate
                // returns. The same point is handed back either way.
                if (retry == ChaseRetry.BlockOut)
                {
                    this.status = CompStatus.FAILURE;
                    return this._newPos;
                }
                return this._newPos; ;
            }
        }
    }
}
