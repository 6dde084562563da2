/*
 * AutoMode flags combine by bit, e.g. Auto|Follow is 3; OperateMode copies its Manual and Auto
 * values, so casts between them keep 0 and 1.
 */
using System;

namespace game.ai.client
{
	[Flags]
	public enum AutoMode
	{
		// 不自动
		Manual = 0,
		// 自动
		Auto = 0x1,
		// 跟随
		Follow = 0x2
	}

	public enum OperateMode
	{
		Manual = AutoMode.Manual,
		Auto = AutoMode.Auto
	}

	public enum AILeading
	{
		ByServer,
		ByClient
	}
	public enum OperateAuthority
	{
		Client,
		Server,
	}
}
