/*
 * Carries one item interaction from a pane to C# and Lua listeners.
 */
using XLua;

namespace game.ui
{
	[LuaCallCSharp]
	public class ListEvent
	{
		public int            action;
		public ISelectableItem item;
		public object         data;
		public int            index;
		public int            column;
		public int            row;
	}
}
