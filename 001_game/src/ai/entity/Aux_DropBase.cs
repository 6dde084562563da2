/*
 * Answers the entity-data questions for ground drops: they cannot be pushed, hit-flown or
 * assisted, and entering attack does nothing. Each tick marks the entity for disposal once its
 * source reports it overdue or picked. SetEntity must run before Tick, which reads the entity
 * directly.
 */
using game.mono.data;
using pure.stateMachine;
using pure.ticker;

namespace game.ai.entity
{
	/// <summary>
	/// What the drops on the ground share: they neither fight nor move, and a drop that is overdue
	/// or was picked is disposed.
	/// </summary>
	public abstract class Aux_DropBase : IAux_Data, IAuxInternalTick
	{
		protected readonly IDropData _source;
		/// <summary>
		/// Indexed by the mode's int value, so it holds times for modes 0 to 19.
		/// </summary>
		private readonly double[] _modeTime = new double[20];
		protected IModelEntity _entity;

		protected Aux_DropBase(IDropData source)
		{
			_source = source;
		}

		int IAux_Data.careerId => 0;
		public abstract bool active { get; }
		bool IAux_Data.canPush => false;
		bool IAux_Data.canHitFly => false;
		bool IAux_Data.showBloodFly => false;
		HitMode IAux_Data.hitMode => 0;
		float IAux_Data.dieAwayPossibility => 0;
		AssistData IAux_Data.assist => null;
		int IAux_Data.pathFindLoopAdd => 0;

		void IAux_Data.SetModeTime(ActionMode mode, double time)
		{
			_modeTime[(int) mode] = time;
		}

		double IAux_Data.GetModeTime(ActionMode mode)
		{
			return _modeTime[(int) mode];
		}

		void IAux_Data.EnterAttack()
		{
		}

		Relation IAux_Relation.GetRalationTo(IModelEntity target)
		{
			// Any target other than the drop's own entity gets no relation (0).
			return target == _entity ? Relation.Self : 0;
		}

		void IAuxiliary.SetEntity(IEntity entity)
		{
			_entity = (IModelEntity) entity;
		}

		void IAuxiliary.Enter()
		{
			Enter();
		}

		protected virtual void Enter()
		{
		}

		void IAuxiliary.Exit()
		{
		}

		void ITicker.Tick(double now)
		{
			// Once the entity is marked, later ticks stop here, so MarkWillDispose is called only
			// once.
			if (_entity.willDispose) return;
			if (_source.overdue() || _source.isPicked())
				_entity.MarkWillDispose();
		}
	}
}
