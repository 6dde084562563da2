/*
 * Shared base for runtime objects. It holds ids and the owning entity, machine and controller,
 * which Set assigns together. It also defines an Enter, UpdateNow, Exit lifecycle in which Exit
 * drops those links.
 */
using XLua;

namespace pure.stateMachine.machine
{
	public abstract class RpxCore
	{
		public long instanceID { get; set; }
		
		public long useInstanceID { get; set; }
	
		public IComplexEntity entity { get; private set; }
		public long entityId => entity == null ? -1 : entity.id;
		
		public RpxMachine machine { get; private set; }
		public RpxController controller { get; private set; }
		public long machineId => machine == null ? -1 : machine.sourceMachine.uuid;
		
		[BlackList]
		public bool fromPool { get; set; }
		
		internal virtual RpxCore Set(IComplexEntity e, RpxMachine m, RpxController c)
		{
			entity = e;
			machine = m;
			controller = c;
			return this;
		}

		/// <summary>
		/// Requires controller to be set; messages are logged only while that controller is
		/// debugging.
		/// </summary>
		protected void PrintDebugInfo(string msg)
		{
			if (controller.isDebuging)
				pure.utils.debug.GlobalLogger.Log(msg);
		}

		public abstract void Enter();
		
		public abstract void UpdateNow(double now);
		
		public virtual void Exit()
		{
			machine = null;
			entity = null;
			controller = null;
		}
	}
}
