using UnityEngine;

namespace game.mono.avatar {
    /// <summary>
    /// Base of the BoneSyncer component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class BoneSyncer_Dll : MonoBehaviour {
    }
}
