/*
 * Serializable per-bone setting: a bone name plus BonePolicy flags, e.g. 3 for AddFbxBone|IsMain;
 * sequential layout keeps the field order in memory.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using pure.refactor;
using XLua;

namespace game.ai.entity
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential)]
	public struct RoleBoneSetting
	{
		[Flags]
		public enum BonePolicy
		{
			[Description("自动添加 Fbxbone")]AddFbxBone = 1,
			[Description("主骨骼")]IsMain    = 2
		}

		public string    name;
		[EnumFlag]
		public BonePolicy policy;
	}
}
