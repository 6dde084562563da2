/*
 * Declares NpcFuncStation as a sealed subclass of NpcFuncStation_Dll that adds no members.
 */
using game.mono.data.npc;

namespace mono.data
{
	public sealed class NpcFuncStation : NpcFuncStation_Dll
	{
	}
}
