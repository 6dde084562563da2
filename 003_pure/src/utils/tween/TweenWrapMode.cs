/*
 * Wrap choice: None is 0 and the default, followed by Loop and PingPong.
 */
using pure.lua;
using XLua;

namespace pure.utils.tween
{
	[LuaNameSpace]
	public enum TweenWrapMode
	{
		None = 0,
		Loop = 0x1,
		PingPong  = 0x2
	}
}
