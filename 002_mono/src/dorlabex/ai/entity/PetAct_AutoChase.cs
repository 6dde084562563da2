/*
 * Behavior-tree action that makes an entity run toward its stored target until its next queued
 * attack is in range. OnStart sets up a per-run Context. The Context fails without a target or a
 * queued attack, and completes if the target is already within maxRange. Otherwise it starts the
 * running animation and a ChaseRunner that takes the destination and the arrival test from the
 * Context. OnUpdate ticks the Context, which aborts if the target is null, disposing or inactive.
 * Aborting clears the attack queue and the target slot. The chase runs for any locate mode, and
 * cleanup never clears the queue.
 */
using pure.behavior;
using UnityEngine;
using pure.utils.memory;
using pure.stateMachine.machine;
using game.ai.entity;
using game.ai.machine.vo;
using game.ai.runner;
using game.physic;
using pure.database.tree;
using pure.utils.mathTools;
using pure.utils.animation;

using dorlabex.ai.entity;
namespace dorlabex.ai.entity{
    public class PetAct_AutoChase : CpxAction 
    {
        private class Context : RpxContext, IArriveDeterminat, IDestinyCaculator
        {
            private ChaseRunner _runner;

            private IModelEntity _target;

            private IModelEntity _model;

            private AttackVO _vo;

            private float _voRange;

            private TargetType _etype;

            internal void Start(CpxInput input, PetAct_AutoChase def)
            {
                _etype = def.target;
                _model = input.GetEntity<IModelEntity>();
                _target = _model.targets.Get(def.target);
                // A missing target fails the node here instead of completing it.
                if (_target == null)
                {
                    base.status = CompStatus.FAILURE;
                    return;
                }
                _vo = _model.attackCollection.next;
                if (_vo == null)
                {
                    base.status = CompStatus.FAILURE;
                    return;
                }
                _voRange = _vo.maxRange;
                // Already within reach, so the node completes without moving, e.g. a distance of 2
                // against a maxRange of 3.
                if (_model.DistanceTo(_target) <= _voRange)
                {
                    base.status = CompStatus.COMPLETE;
                    return;
                }
                AnimatorSetJob job = default(AnimatorSetJob);
                job.SetBool(_model, AnimatorType.IsRunning, true);
                // interval and threshold come from the node's fields; this Context supplies both
                // the destination and the arrival test.
                _runner = ChaseRunner.Get().Set(_model, _target).SetDestinyCalculator(this).SetReachCheck(this)
                    .Set(def.interval, def.threshold, true);
                _runner.Enter();
                base.status = CompStatus.RUNING;
            }

            /// <summary>
            /// Abort empties the attack queue and the target slot, then stops the runner.
            /// </summary>
            private void abort()
            {
                base.status = CompStatus.FAILURE;
                _model.attackCollection.Clear();
                _model.targets.Set(_etype, null);
                _target = null;
                _vo = null;
                clear_runner();
            }

            internal void MoveNext(double now)
            {
                if (base.status != CompStatus.RUNING)
                {
                    return;
                }
                // Only the held reference is checked here; the target slot is not re-read during
                // the chase.
                if (_target == null || _target.willDispose || !_target.active)
                {
                    abort();
                    return;
                }
                _runner.Tick(now);
                // Reaching the target completes the node and leaves the queued attack in place.
                if (_runner.Done)
                {
                    base.status = CompStatus.COMPLETE;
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

            /// <summary>
            /// Moves the attack position onto the target's last known position and stops the
            /// runner. After an abort, _vo is null, so the position is left untouched.
            /// </summary>
            protected override void Clean()
            {
                if (_vo != null && _target != null)
                {
                    _vo.position = _target.position;
                }
                _target = null;
                clear_runner();
                if (_model != null)
                {
                    AnimatorSetJob job = default(AnimatorSetJob);
                    job.SetBool(_model, AnimatorType.IsRunning, false);
                }
            }

            /// <summary>
            /// The entity has arrived when the distance to the target is within the maxRange read
            /// at start.
            /// </summary>
            bool IArriveDeterminat.IsArrive()
            {
                return _model.DistanceTo(_target) <= _voRange;
            }

            void IArriveDeterminat.PathDestiniy(Vector3 dst)
            {
            }

            /// <summary>
            /// Returns the target's position on each call, so the chase follows a moving target.
            /// </summary>
            Vector3 IDestinyCaculator.Caculate(ChaseRetry retry)
            {
                return _target.position;
            }
        }
	public float interval;

	public float threshold;

	/// <summary>
	/// Slot in the entity's targets to chase.
	/// </summary>
	public TargetType target;


	protected override void OnStart(CpxInput input, CpxOutput output)
	{
		GetContext<Context>(input).Start(input, this);
	}

	protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
	{
		Context context = GetContext<Context>(input);
		context.MoveNext(input.now);
		return context.status.Get();
	}

	/// <summary>
	/// The running animation is also reset on stop, independently of the Context cleanup.
	/// </summary>
	protected override void OnStop(CpxInput input, CpxOutput output)
	{
		base.OnStop(input, output);
		IModelEntity modelEntity = input.entity as IModelEntity;
		AnimatorSetJob job = default(AnimatorSetJob);
		job.SetBool(modelEntity, AnimatorType.IsRunning, false);
	}
    }
}
