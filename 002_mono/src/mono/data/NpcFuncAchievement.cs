/*
 * A sealed NpcFuncData subclass whose only change is to fix funcType at 500.
 */
using game.mono.animator;
using UnityEngine;
using pure.lua;
using game.mono.data.npc;

namespace mono.data
{
	public sealed class NpcFuncAchievement : NpcFuncData
	{

		public override int funcType => 500;
	}
}
