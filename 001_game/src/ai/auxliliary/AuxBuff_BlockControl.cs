/*
 * Timed buff that, while attached, ORs its control mode flags into the modifier's xor output
 * instead of the base value, which it leaves untouched.
 */
using game.ai.entity;
using game.mono.data;
using pure.stateMachine;

namespace game.ai.auxliliary
{
	public class AuxBuff_BlockControl : TimeoutAuxiliary,IAuxBuff,IControlModeModifier
	{
		public long buffId { get; }
		public BuffControlMode mode { get; }
		public AuxBuff_BlockControl(long id, double due,BuffControlMode m):base(due)
		{
			buffId = id;
			mode = m;
		}
		void IControlModeModifier.Modify(IModelEntity self, ref BuffControlMode value, ref BuffControlMode xor)
		{
			xor = xor | mode;
		}
	}
}
