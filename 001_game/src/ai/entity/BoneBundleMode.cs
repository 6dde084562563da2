/*
 * Sequential enum from None (0) to Pursuit (5); each member carries a Description attribute
 * holding its display label.
 */
using System.ComponentModel;
using pure.assetdb;
using pure.lua;
using UnityEngine;

namespace game.ai.entity
{
	public enum BoneBundleMode
	{
		[Description("不同步")]
		None,

		[Description("同步TRS")]
		Transform,

		[Description("同步位置")]
		Position,

		[Description("Billboard板")]
		Billboard,

		[Description("不旋转")]
		RotateFree,

		[Description("跟随")]
		Pursuit
	}
}
