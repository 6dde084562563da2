/*
 * Sequential enum Current 0 through Executor 4, marked LuaNameSpace, each with a Description
 * label.
 */
using System.ComponentModel;
using pure.lua;
using XLua;

namespace game.ai.entity
{
	[LuaNameSpace]
	public enum TargetType
	{
		[Description("当前目标")]Current,

		[Description("跟随目标")]Follow,

		[Description("信息目标")]Message,

		[Description("主角关注")]HostFocus,

		[Description("处决者")]Executor
	}
}
