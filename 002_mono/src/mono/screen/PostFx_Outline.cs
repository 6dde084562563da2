/*
 * Sealed subclass of PostFx_Outline_Dll adding no members; behaviour is inherited.
 */
using game.mono.screen;

namespace mono.screen {
    public sealed class PostFx_Outline : PostFx_Outline_Dll { }
}
