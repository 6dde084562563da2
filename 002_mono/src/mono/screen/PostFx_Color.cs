/*
 * PostFx_Color_Dll subclass marked ExecuteInEditMode, so it also runs in the editor.
 */
using game.mono.screen;
using UnityEngine;

namespace mono.screen {
    [ExecuteInEditMode]
    public class PostFx_Color :
        PostFx_Color_Dll {
    }
}
