namespace game.ai.entity.handler.punch
{
	/// <summary>
	/// Punch timings for a model without its own punch setting, in seconds.
	/// </summary>
	public sealed class DefaultPunch : IPunchSetting
	{
		public static readonly DefaultPunch Default = new DefaultPunch();

		private DefaultPunch()
		{
		}

		public float GetHitTime(PunchHit hit)
		{
			switch (hit)
			{
				case PunchHit.Fly:
					return 0.6f;
				case PunchHit.Air:
					return 0.4f;
				case PunchHit.Laydown:
					return 1f;
				default:
					return 0.3f;
			}
		}

		public float GetRollTime()
		{
			return 0.5f;
		}

		public float GetStandTime()
		{
			return 0.6f;
		}

		public float GetBounceTime()
		{
			return 0.3f;
		}
	}
}
