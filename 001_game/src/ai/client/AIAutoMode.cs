/*
 * Two-value enum for manual versus automatic control, Manual being 0 and Auto 1.
 */
using XLua;

namespace game.ai.client
{
	public enum AIAutoMode
	{
		Manual,
		Auto
	}
}
