/*
 * Sequential enum Host, Target, MainTarget (0 to 2) with Description labels.
 */
using System.ComponentModel;
using pure.lua;
using XLua;

namespace game.ai.firefx
{
	public enum BoneTarget
	{
		[Description("发射人")]Host,
		[Description("当前目标")]Target,
		[Description("主目标")]MainTarget
	}
}
