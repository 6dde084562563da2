/*
 * Declares AnimState_Audio as a sealed subclass of AnimStateAudio_Dll that adds no members.
 */
using game.mono.animator;

namespace mono.animator
{
	public sealed class AnimState_Audio : AnimStateAudio_Dll
	{
	}
}
