/*
 * Declares NpcFuncBuildingDef as a sealed subclass of NpcFuncBuildingDef_Dll that adds no members.
 */
using game.mono.data.npc;
using pure.scene;

namespace mono.data
{
	public sealed class NpcFuncBuildingDef : NpcFuncBuildingDef_Dll
	{
	}
}
