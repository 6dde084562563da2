/*
 * Declares ServerMachineAsset as an unsealed subclass of ServerMachineAsset_Dll that adds no
 * members.
 */
using game.mono.ai;
using UnityEngine;

namespace mono.data
{


	public class ServerMachineAsset : ServerMachineAsset_Dll
	{
	}
}
