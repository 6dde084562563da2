/*
 * Data auxiliary that multiplies speed by ceoff, which defaults to 1 and so leaves speed
 * unchanged.
 */
using game.ai.entity;

namespace game.ai.auxliliary
{
	public class SpeedMuliplier : DataAuxilary,ISpeedModifier
	{
		public float ceoff = 1;

		void ISpeedModifier.Modify(IModelEntity self, ref float value)
		{
			value *= ceoff;
		}
	}
}
