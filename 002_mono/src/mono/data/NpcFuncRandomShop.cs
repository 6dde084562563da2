/*
 * Declares NpcFuncRandomShop as a sealed subclass of NpcFuncRandomShop_Dll that adds no members.
 */
using game.mono.data.npc;

namespace mono.data
{
	public sealed class NpcFuncRandomShop : NpcFuncRandomShop_Dll
	{
	}
}
