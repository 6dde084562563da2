/*
 * Declares NpcData as a sealed subclass of NpcData_Dll that adds no members.
 */
using game.mono.data.npc;

namespace mono.data
{
	public sealed class NpcData : NpcData_Dll
	{
	}
}
