/*
 * Declares NpcFuncBuilding as a sealed subclass of NpcFuncBuilding_Dll that adds no members.
 */
using game.mono.data.npc;
using pure.scene;

namespace mono.data
{
	public sealed class NpcFuncBuilding : NpcFuncBuilding_Dll
	{
	}
}
