/*
 * Declares NpcAwaker as a sealed subclass of NpcAwaker_Dll that adds no members.
 */
using game.mono.data.npc;

namespace mono.data
{
	public sealed class NpcAwaker : NpcAwaker_Dll
	{
	}
}
