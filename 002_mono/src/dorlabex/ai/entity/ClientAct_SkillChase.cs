/*
 * Behavior-tree action that makes an entity run toward its stored target until its next queued
 * auto-lock attack is in range. OnStart sets up a per-run Context that either finishes at once or
 * starts a ChaseRunner. The runner asks that Context for both the destination and the arrival
 * test. OnUpdate ticks the Context, which aborts if the target slot changes or the target is
 * disposing or inactive. Aborting clears the attack queue and the target slot. Clean stops the
 * runner, moves the attack position onto the target, and clears the queue unless the chase
 * arrived.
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
    public class ClientAct_SkillChase : CpxAction 
    {
        /// <summary>
        /// Per-run chase state. status carries the node's outcome, and _arrvied records whether the
        /// chase counts as reached, which decides whether Clean keeps the queued attack.
        /// </summary>
        private class Context : RpxContext, IArriveDeterminat, IDestinyCaculator
        {
            private ChaseRunner _runner;

            private IModelEntity _target;

            private IModelEntity _model;

            private AttackVO _vo;

            private float _voRange;

            private TargetType _etype;

            private bool _arrvied;

            /// <summary>
            /// With no target, or with a skill that is not auto-lock, there is nothing to chase, so
            /// the node completes. A missing attack fails the node. Only an auto-lock skill whose
            /// target is out of range starts the running animation and a runner.
            /// </summary>
            internal void Start(CpxInput input, ClientAct_SkillChase def)
            {
                _etype = def.target;
                _model = input.GetEntity<IModelEntity>();
                _target = _model.targets.Get(def.target);
                if (_target == null)
                {
                    arrive();
                    return;
                }
                _vo = _model.attackCollection.next;
                if (_vo == null)
                {
                    base.status = CompStatus.FAILURE;
                    return;
                }
                if (_vo.locateMode != SkillLocateMode.AutoLock)
                {
                    arrive();
                    return;
                }
                _voRange = _vo.maxRange;
                if (_model.DistanceTo(_target) <= _voRange)
                {
                    arrive();
                    return;
                }
                AnimatorSetJob job = default(AnimatorSetJob);
                job.SetBool(_model, AnimatorType.IsRunning, true);
                // interval and threshold come from the node's fields; this Context serves as both
                // the destination calculator and the reach check.
                _runner = ChaseRunner.Get().Set(_model, _target).SetDestinyCalculator(this).SetReachCheck(this)
                    .Set(def.interval, def.threshold, true);
                _runner.Enter();
                base.status = CompStatus.RUNING;
            }

            /// <summary>
            /// Marking arrival stops Clean from clearing the attack queue.
            /// </summary>
            private void arrive()
            {
                _arrvied = true;
                base.status = CompStatus.COMPLETE;
            }

            /// <summary>
            /// Abort empties the queued attacks and the target slot, so the next run does not start
            /// from a stale target.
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
                // If the slot now holds a different entity, or none, the chase is abandoned rather
                // than retargeted.
                if (_target != _model.targets.Get(_etype))
                {
                    _target = null;
                }
                if (_target == null || _target.willDispose || !_target.active)
                {
                    abort();
                    return;
                }
                _runner.Tick(now);
                // Completing through the runner counts as arrival, so the queued attack is kept.
                if (_runner.Done)
                {
                    _arrvied = true;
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
            /// The attack position is taken from the last known target position. After an abort,
            /// _vo and _target are null, so this step is skipped.
            /// </summary>
            protected override void Clean()
            {
                if (_vo != null && _target != null)
                {
                    _vo.position = _target.position;
                }
                _target = null;
                clear_runner();
                // Without a model there is no animator to reset and no queue to clear.
                if (_model == null)
                {
                    return;
                }
                AnimatorSetJob job = default(AnimatorSetJob);
                job.SetBool(_model, AnimatorType.IsRunning, false);
                // A chase that ended without arriving clears the queued attacks.
                if (!_arrvied)
                {
                    _model.attackCollection.Clear();
                }
            }

            bool IArriveDeterminat.IsArrive()
            {
                // Uses the same rule as Start: the entity has arrived when the distance to the
                // target is within the attack's maxRange, e.g. 2.5 against 3 counts as arrived.
                return _model.DistanceTo(_target) <= _voRange;
            }

            /// <summary>
            /// Path destinations reported by the runner are ignored.
            /// </summary>
            void IArriveDeterminat.PathDestiniy(Vector3 dst)
            {
            }

            /// <summary>
            /// The destination is always the target's current position, so the chase follows a
            /// moving target.
            /// </summary>
            Vector3 IDestinyCaculator.Caculate(ChaseRetry retry)
            {
                return _target.position;
            }
        }
	/// <summary>
	/// Passed to the chase runner unchanged.
	/// </summary>
	public float interval;

	public float threshold;

	/// <summary>
	/// Slot in the entity's targets to chase; it is re-read on every tick to detect a target
	/// switch.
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
	/// Also resets the running animation on stop, independently of the Context cleanup.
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
