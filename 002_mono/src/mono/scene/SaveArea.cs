/*
 * Sealed SaveArea_Dll subclass that requires an EventAreaInvoke and also runs in edit mode.
 */
using game.mono.mono;
using game.physic;
using pure;
using UnityEngine;

namespace mono.scene {
    [RequireComponent( typeof( EventAreaInvoke ) )]
    [ExecuteInEditMode]
    public sealed class SaveArea : SaveArea_Dll {
    }
}
