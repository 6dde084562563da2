/*
 * Declares NpcCart as an unsealed subclass of NpcCart_Dll that adds no members.
 */
using game.mono.data.npc;

namespace mono.data
{
	public class NpcCart : NpcCart_Dll
	{
	}
}
