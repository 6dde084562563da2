/*
 * Declares MountData as a sealed subclass of MountData_Dll that adds no members.
 */
using game.mono.data;

namespace mono.data
{
	public sealed class MountData : MountData_Dll
	{
	}
}
