/*
 * Integer action codes for click, press and release, exposed to Lua.
 */
using pure.lua;

namespace game.ui
{
	[LuaNameSpace]
	[XLua.LuaCallCSharp]
	public static class ListAction
	{
		public const int CLICK = 0;
		public const int PRESS = 1;
		public const int RELEASE = 2;
	}
}
