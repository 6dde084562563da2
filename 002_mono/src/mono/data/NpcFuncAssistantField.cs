/*
 * A sealed NpcFuncData subclass whose only change is to fix funcType at 14.
 */
using game.mono.animator;
using game.mono.data.npc;
using pure.lua;
using UnityEngine;

namespace mono.data
{
	public sealed class NpcFuncAssistantField : NpcFuncData
	{
		public override int funcType => 14;
	}
}
