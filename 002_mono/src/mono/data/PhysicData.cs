/*
 * Declares PhysicData as a sealed subclass of PhysicData_Dll that adds no members.
 */
using game.mono.data;

namespace mono.data
{
	public sealed class PhysicData : PhysicData_Dll
	{
	}
}
