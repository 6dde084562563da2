/*
 * Bit flags for child renderers with no zero member; e.g. Collider|AnimatorSync is 5.
 */
using System;
using System.ComponentModel;

namespace game.ai.entity
{
	[Flags]
	public enum ChildRendererSetting
	{
		[Description("碰撞核心")]Collider=0x1,
		[Description("立即加载")]InstantLoad = 0x2,
		[Description("同步角色动作")]AnimatorSync = 0x4,
	}
}
