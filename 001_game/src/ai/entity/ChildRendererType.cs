/*
 * Sequential enum Simple, Combine, Mount (0 to 2), each with a Description label.
 */
using System.ComponentModel;
using XLua;

namespace game.ai.entity
{
	public enum ChildRendererType
	{
		[Description("简单")]
		Simple,

		[Description("合成")]
		Combine,

		[Description("坐骑")]
		Mount,
	}
}
