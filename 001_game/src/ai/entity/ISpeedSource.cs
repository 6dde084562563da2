/*
 * Single-method interface; Calculate returns a float on each call.
 */
using pure.utils;
using XLua;

namespace game.ai.entity
{
	public interface ISpeedSource
	{
		float Calculate();
	}
}
