using UnityEngine;

namespace game.mono.area {
    /// <summary>
    /// Base of the AreaFootScracth component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class AreaFootScracth_Dll : MonoBehaviour {
    }
}
