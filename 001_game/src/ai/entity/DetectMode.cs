/*
 * Two-value enum, Normal 0 and AllEnemy 1, marked LuaNameSpace.
 */
using pure.lua;
using XLua;

namespace game.ai.entity
{
	[LuaNameSpace]
	public enum DetectMode
	{
		Normal,
		AllEnemy
	}
}
