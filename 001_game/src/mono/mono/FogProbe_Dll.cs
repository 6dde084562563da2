using UnityEngine;

namespace game.mono.mono {
    /// <summary>
    /// Base of the FogProbe component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class FogProbe_Dll : MonoBehaviour {
    }
}
