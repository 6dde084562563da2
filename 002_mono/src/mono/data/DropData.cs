/*
 * Declares DropData as a sealed subclass of DropData_Dll that adds no members.
 */
using game.mono.data;

namespace mono.data
{
	public sealed class DropData : DropData_Dll
	{
	}
}
