/*
 * Subclass of PostFx_Pixel_Dll adding no members; behaviour is inherited from it.
 */
using game.mono.screen;
using pure.utils;
using UnityEngine;

namespace mono.screen {
    public class PostFx_Pixel : PostFx_Pixel_Dll {
    }
}
