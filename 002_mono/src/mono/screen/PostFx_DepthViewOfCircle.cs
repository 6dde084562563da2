/*
 * Sealed PostFx_DepthViewOfCircle_Dll subclass marked ExecuteInEditMode, so it also runs in the
 * editor.
 */
using game.mono.screen;
using UnityEngine;

namespace mono.screen {
    [ExecuteInEditMode]
    public sealed class PostFx_DepthViewOfCircle : PostFx_DepthViewOfCircle_Dll { }
}
