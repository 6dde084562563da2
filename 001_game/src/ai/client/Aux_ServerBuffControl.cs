/*
 * Forces the buff control mode to the value in mode, ignoring the incoming value and xor.
 */
using game.ai.entity;
using game.mono.data;

namespace game.ai.client
{
	public class Aux_ServerBuffControl : DataAuxilary, IControlModeModifier
	{
		public int mode;

		public void Modify(IModelEntity self, ref BuffControlMode value, ref BuffControlMode xor)
		{
			value = (BuffControlMode)/*强制做成这样*/mode;
		}
	}
}
