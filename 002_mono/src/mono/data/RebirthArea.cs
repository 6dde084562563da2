/*
 * Declares RebirthArea as a sealed subclass of RebirthArea_Dll that adds no members.
 */
using game.mono.data;

namespace mono.data
{
	public sealed class RebirthArea : RebirthArea_Dll
	{
	}
}
