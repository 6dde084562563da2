/*
 * Declares NpcPrefab as a sealed subclass of NpcPrefab_Dll that adds no members.
 */
using game.mono.data.npc;

namespace mono.data
{
	public sealed class NpcPrefab : NpcPrefab_Dll
	{
	}
}
