/*
 * Declares NpcFuncShop as a sealed subclass of NpcFuncShop_Dll that adds no members.
 */
using game.mono.data.npc;

namespace mono.data
{
	public sealed class NpcFuncShop : NpcFuncShop_Dll
	{
	}
}
