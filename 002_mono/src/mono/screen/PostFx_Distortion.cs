/*
 * Subclass of PostFx_Distortion_Dll adding no members; behaviour is inherited from it.
 */
using game.mono.screen;

namespace mono.screen {
    public class PostFx_Distortion : PostFx_Distortion_Dll {
    }
}
