/*
 * A sealed NpcFuncData subclass that fixes funcType at 16 and overrides useBody to always return
 * true.
 */
using game.mono.animator;
using game.mono.data.npc;
using pure.lua;
using UnityEngine;

namespace mono.data
{
	public sealed class NpcFuncDressRoomHelmet : NpcFuncData
	{
		public override int funcType => 16;
		public override bool useBody { get { return true; } }
	}
}
