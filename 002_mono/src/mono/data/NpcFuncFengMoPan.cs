/*
 * A sealed NpcFuncData subclass whose only change is to fix funcType at 2000.
 */
using game.mono.animator;
using game.mono.data.npc;
using pure.lua;
using UnityEngine;

namespace mono.data
{
	public sealed class NpcFuncFengMoPan : NpcFuncData
	{
		public override int funcType => 2000;
	}
}
