using UnityEngine;

namespace game.mono.ai {
    /// <summary>
    /// Base of the MachineAsset component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class MachineAsset_Dll : MonoBehaviour {
    }
}
