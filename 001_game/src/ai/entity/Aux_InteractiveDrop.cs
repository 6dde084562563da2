using game.mono.data;
using pure.stateMachine;
using pure.ticker;

namespace game.ai.entity
{
	/// <summary>
	/// Data of a drop that is opened by interacting with it rather than by walking over it: it can
	/// be focused and interacted with until it is picked or overdue, and is then disposed.
	/// </summary>
	public class Aux_InteractiveDrop : IAux_Data, IAuxInternalTick
	{
		private readonly IDropData _source;
		private readonly double[] _modeTime = new double[20];
		private IModelEntity _entity;

		public Aux_InteractiveDrop(DropData_Dll setting, IDropData source)
		{
			_source = source;
		}

		int IAux_Data.careerId => 0;
		public bool active => _entity != null && !_entity.willDispose && !_source.isPicked();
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
			return target == _entity ? Relation.Self : 0;
		}

		void IAuxiliary.SetEntity(IEntity entity)
		{
			_entity = (IModelEntity) entity;
		}

		void IAuxiliary.Enter()
		{
			_entity.interactive = true;
			_entity.focusable = true;
		}

		void IAuxiliary.Exit()
		{
		}

		void ITicker.Tick(double now)
		{
			if (_entity.willDispose) return;
			if (_source.overdue() || _source.isPicked())
				_entity.MarkWillDispose();
		}
	}
}
