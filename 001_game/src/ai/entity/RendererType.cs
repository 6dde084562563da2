/*
 * Explicit values Simple 0x0 and Complex 0x1, each with a Description label.
 */
using System.ComponentModel;
using pure.refactor;

namespace game.ai.entity
{
	public enum RendererType 
	{
		[Description("外挂件")]Simple  = 0x0,
		[Description("融合件")]Complex = 0x1
	}
}
