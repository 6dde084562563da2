/*
 * Speed source that scales a base speed by the entity's buff multiplier, adds the wind's component
 * along the entity's facing, and clamps the result to 0 through 10.
 */
using game.ai.entity;
using game.ai.personality.message;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.auxliliary
{
	public class SpeedSource : ISpeedSource
	{
		public IModelEntity entity { get; set; }
		public float origin { get; set; }

		public void Reset()
		{
			entity = null;
			origin = 0;
		}

		public float Calculate()
		{
			var speed = origin * entity.buffCollection.speedMultiple;
			calc_windzone(ref speed);
			return Mathf.Max(0, Mathf.Min(10, speed));
		}

		private void calc_windzone(ref float speed)
		{
			if(WindCollection.Empty())
				return;
			var wind = WindCollection.wind.ToVec3();
			var dir = VectorMath.Rotate(Vector3.forward,entity.orientation);
			// Wind straight ahead adds its full magnitude and wind from behind subtracts it. For
			// example, speed 6 with wind of magnitude 2 along the facing becomes 8.
			var rate = VectorMath.Dot(wind.normalized, dir);
			speed += rate * wind.magnitude;
		}
	}
}
