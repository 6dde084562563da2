using UnityEngine;

namespace game.mono.area {
    /// <summary>
    /// Base of the AreaSkill component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class AreaSkill_Dll : MonoBehaviour {
    }
}
