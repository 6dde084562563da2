using game.mono.data;

namespace game.ai.entity
{
	/// <summary>
	/// Data of a drop that is opened by interacting with it rather than by walking over it: it can
	/// be focused and interacted with until it is picked or overdue, and is then disposed.
	/// </summary>
	public class Aux_InteractiveDrop : Aux_DropBase
	{
		public Aux_InteractiveDrop(DropData_Dll setting, IDropData source) : base(source)
		{
		}

		public override bool active => _entity != null && !_entity.willDispose && !_source.isPicked();

		protected override void Enter()
		{
			_entity.interactive = true;
			_entity.focusable = true;
		}
	}
}
