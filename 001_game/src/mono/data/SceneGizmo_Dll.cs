using UnityEngine;

namespace game.mono.data {
    /// <summary>
    /// Base of the SceneGizmo component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class SceneGizmo_Dll : MonoBehaviour {
    }
}
