/*
 * ShadowProjector_Dll subclass marked ExecuteInEditMode, so it also runs in the editor.
 */
using game.manager;
using game.mono.shadow;
using pure.utils.mathTools;
using UnityEngine;

namespace mono.shadow {
    [ExecuteInEditMode]
    public class ShadowProjector : ShadowProjector_Dll {
        
    }
}
