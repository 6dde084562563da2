/*
 * Sealed subclass of PostFx_CatoonOutline_Dll adding no members; behaviour is inherited.
 */
using game.mono.screen;

namespace mono.screen {
    public sealed class PostFx_CatoonOutline : PostFx_CatoonOutline_Dll {

    }
}
