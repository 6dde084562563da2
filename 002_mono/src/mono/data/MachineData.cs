/*
 * Declares MachineData as an unsealed subclass of MachineData_Dll that adds no members.
 */
using game.mono.ai;

namespace mono.data
{
	public class MachineData : MachineData_Dll
	{
	}
}
