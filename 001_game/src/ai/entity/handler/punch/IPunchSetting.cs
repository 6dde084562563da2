/*
 * Punch reaction timings: a hit time for each PunchHit kind, plus roll, stand and bounce times.
 */
using pure.database.tree;

namespace game.ai.entity.handler.punch
{
	public enum PunchHit
	{
		Normal,
		Fly,
		Air,
		Laydown
	}

	public interface IPunchSetting
	{
		float GetHitTime(PunchHit hit);
		float GetRollTime();
		float GetStandTime();
		float GetBounceTime();
	}
}
