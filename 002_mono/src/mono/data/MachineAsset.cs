/*
 * Declares MachineAsset as an unsealed subclass of MachineAsset_Dll that adds no members.
 */
using game.mono.ai;

namespace mono.data
{
	public class MachineAsset : MachineAsset_Dll
	{
	}
}
