/*
 * Declares AnimPreloader as a sealed subclass of AnimPreloader_Dll that adds no members.
 */
using game.mono.animator;

namespace mono.animator
{
	public sealed class AnimPreloader : AnimPreloader_Dll
	{
	}
}
