using game.lua;
using game.mono.data;

namespace game.ai.entity
{
	/// <summary>
	/// Data of a dropped item on the ground. Whether an entity may pick it comes from the drop's
	/// own data; a pick is sent to Lua once and the drop goes inactive, so it is not picked twice.
	/// A drop that is overdue or was picked elsewhere is disposed.
	/// </summary>
	public class Aux_Drop : Aux_DropBase
	{
		private bool _picked;

		public long dropId => _source.id;

		public Aux_Drop(DropData_Dll setting, IDropData source) : base(source)
		{
		}

		public override bool active => _entity != null && !_entity.willDispose && !_picked;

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
	}
}
