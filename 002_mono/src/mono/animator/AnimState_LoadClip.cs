/*
 * Declares AnimState_LoadClip as a sealed subclass of AnimStateLoadClip_Dll that adds no members.
 */
using game.mono.animator;

namespace mono.animator
{
	public sealed class AnimState_LoadClip : AnimStateLoadClip_Dll
	{
	}
}
