using game.lua;
using game.mono.data;
using pure.stateMachine;
using pure.ticker;

namespace game.ai.entity
{
	/// <summary>
	/// Data of a dropped item on the ground. Whether an entity may pick it comes from the drop's
	/// own data; a pick is sent to Lua once and the drop goes inactive, so it is not picked twice.
	/// A drop that is overdue or was picked elsewhere is disposed.
	/// </summary>
	public class Aux_Drop : IAux_Data, IAuxInternalTick
	{
		private readonly IDropData _source;
		private readonly double[] _modeTime = new double[20];
		private IModelEntity _entity;
		private bool _picked;

		public long dropId => _source.id;

		public Aux_Drop(DropData_Dll setting, IDropData source)
		{
			_source = source;
		}

		int IAux_Data.careerId => 0;
		public bool active => _entity != null && !_entity.willDispose && !_picked;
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

		public bool Check(IModelEntity picker, DropCheckMode mode)
		{
			if (picker == null || !active) return false;
			if (_source.isPicked() || _source.overdue()) return false;
			return _source.canPick(picker.id, (int) mode);
		}

		public void Pick(IModelEntity picker)
		{
			if (picker == null || !active) return;
			_picked = true;
			_entity.mode = ActionMode.InActivate;
			BridgeCallLua.PickDrop(picker.id, dropId);
		}

		void IAuxiliary.SetEntity(IEntity entity)
		{
			_entity = (IModelEntity) entity;
		}

		void IAuxiliary.Enter()
		{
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
