/*
 * Pairs a TimeScale with a double due time. The flag enum picks what a scale affects.
 */
using System;
using System.ComponentModel;

namespace pure.utils.timeScale
{
	public struct TimeScaleData
	{
		public TimeScale scale;
		public double duetime;
	}

	[Flags]
	public enum TimeScaleType
	{
		[Description("动画速度")]
		Animation = 1,
		[Description("移动速度")]
		BulletFly = 2
	}
}
