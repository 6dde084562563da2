/*
 * Sealed RaycastGroup_Dll subclass marked ExecuteInEditMode, so it also runs in the editor.
 */
using game.mono.mono;
using UnityEngine;

namespace mono.scene {
    [ExecuteInEditMode]
    public sealed class RaycastGroup :
        RaycastGroup_Dll {
    }
}
