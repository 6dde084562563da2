/*
 * Declares AnimState_FxTree as a sealed subclass of AnimStateFxTree_Dll that adds no members.
 */
using game.mono.animator;

namespace mono.animator
{
	public sealed class AnimState_FxTree : AnimStateFxTree_Dll
	{
	}
}
