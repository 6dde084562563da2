/*
 * Sealed subclass of PostFx_RadiaBlur_Dll adding no members; behaviour is inherited.
 */
using game.mono.screen;
using UnityEngine;

namespace mono.screen {
    public sealed class PostFx_RadiaBlur : PostFx_RadiaBlur_Dll {
    }
}
