/*
 * Data auxiliary that locks one slot by setting its bit, e.g. slot 3 ORs in 8.
 */
using game.ai.entity;
using pure.stateMachine;

namespace game.ai.auxliliary
{
	public class Aux_SlotLockModifer : DataAuxilary, ISlotLockModifier
	{
		public int slot;

		public void Modify(IModelEntity self, ref int value)
		{
			value |= 1 << slot;
		}
	}
}
