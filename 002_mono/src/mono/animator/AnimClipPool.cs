/*
 * Declares AnimClipPool as a sealed subclass of AnimClipPool_Dll that adds no members.
 */
using game.mono.animator;

namespace mono.animator
{
	public sealed class AnimClipPool : AnimClipPool_Dll
	{
	}
}
