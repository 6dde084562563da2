using UnityEngine;

namespace game.mono.data.npc {
    /// <summary>
    /// Base of the NpcLocation component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class NpcLocation_Dll : MonoBehaviour {
    }
}
