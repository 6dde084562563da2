/*
 * Declares AnimatorStarter as an unsealed subclass of AnimatorStarter_Dll that adds no members.
 */
using game.mono.data;

namespace mono.data
{
	public class AnimatorStarter : AnimatorStarter_Dll
	{
	}
}
