/*
 * Sealed subclass of SceneGizmo_Dll adding no members; behaviour is inherited.
 */
using game.mono.data;
using UnityEngine;
using Transform = UnityEngine.Transform;

namespace mono.scene {
    public sealed class SceneGizmo : SceneGizmo_Dll {
    }
}
