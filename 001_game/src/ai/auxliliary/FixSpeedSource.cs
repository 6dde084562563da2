/*
 * Speed source that returns a stored constant, zero by default, with no buff or wind applied.
 */
using game.ai.entity;

namespace game.ai.auxliliary
{
	public class FixSpeedSource : ISpeedSource
	{
		public float speed { get; set; }

		public FixSpeedSource(float sp)
		{
			speed = sp;
		}

		public FixSpeedSource()
		{
			speed = 0;
		}

		public float Calculate()
		{
			return speed;
		}
	}
}
