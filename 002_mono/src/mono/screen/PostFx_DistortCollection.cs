/*
 * Sealed subclass of PostFx_DistortCollect_Dll adding no members; behaviour is inherited.
 */
using game.mono.screen;

namespace mono.screen {
    public sealed class PostFx_DistortCollection : PostFx_DistortCollect_Dll { }
}
