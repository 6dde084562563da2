/*
 * A minimum and a size passed to Lua; GCOptimize lets XLua pass the struct without boxing.
 */
using XLua;

namespace game.ui
{
	[LuaCallCSharp]
	[GCOptimize]
	public struct ScrollVO
	{
		public int min;
		public int size;
	}
}
