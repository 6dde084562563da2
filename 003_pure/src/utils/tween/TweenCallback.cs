/*
 * Callback given the TweenCore that raised it. It is marked CSharpCallLua so Lua functions can be
 * bound to it.
 */
using XLua;

namespace pure.utils.tween
{
	[CSharpCallLua()]
	public delegate void TweenCallback( TweenCore sender );
}
