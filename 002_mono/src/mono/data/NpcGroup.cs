/*
 * Declares NpcGroup as a sealed subclass of NpcGroup_Dll that adds no members.
 */
using game.mono.data.npc;

namespace mono.data
{
	public sealed class NpcGroup : NpcGroup_Dll
	{
	}
}
