/*
 * Declares NpcDialogData as a sealed subclass of NpcDialogData_Dll that adds no members.
 */
using game.mono.ai;
namespace mono.data
{
	public sealed class NpcDialogData : NpcDialogData_Dll
	{
	}
}
