/*
 * Declares NpcFuncEventMerchandize as a sealed subclass of NpcFuncEventMerchandize_Dll that adds
 * no members.
 */
using game.mono.data.npc;

namespace mono.data
{
	public sealed class NpcFuncEventMerchandize : NpcFuncEventMerchandize_Dll
	{
	}
}
