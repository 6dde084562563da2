/*
 * Declares EscapeGroup as a sealed subclass of EscapeGroup_Dll that adds no members.
 */
using game.mono.mono;

namespace mono.data
{
	public sealed class EscapeGroup : EscapeGroup_Dll
	{
	}
}
