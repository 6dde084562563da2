/*
 * Two-value enum, Male 0 and Female 1, each with a Description label.
 */
using System.ComponentModel;
using pure.refactor;

namespace game.ai.entity
{
	public enum Gender
	{
		[Description("男性")]Male,
		[Description("女性")]Female
	}
}
