/*
 * Declares PunchData as a sealed subclass of PunchData_Dll that adds no members.
 */
using game.mono.data;

namespace mono.data
{
	public sealed class PunchData : PunchData_Dll
	{
	}
}
