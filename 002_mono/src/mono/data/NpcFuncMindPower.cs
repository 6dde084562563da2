/*
 * A sealed NpcFuncData subclass whose only change is to fix funcType at 130.
 */
namespace mono.data
{
	using game.mono.animator;
	using game.mono.data.npc;
	using pure.lua;
	using UnityEngine;

	public sealed class NpcFuncMindPower : NpcFuncData
	{
		public override int funcType => 130;
	}
}
