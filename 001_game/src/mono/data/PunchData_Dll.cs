using UnityEngine;

namespace game.mono.data {
    /// <summary>
    /// Base of the PunchData component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class PunchData_Dll : MonoBehaviour {
    }
}
