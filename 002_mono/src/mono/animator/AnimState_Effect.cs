/*
 * Declares AnimState_Effect as a sealed subclass of AnimStateEffect_Dll that adds no members.
 */
using game.mono.animator;

namespace mono.animator
{
	public sealed class AnimState_Effect : AnimStateEffect_Dll
	{
	}
}
