using UnityEngine;

namespace game.mono.area {
    /// <summary>
    /// Base of the AreaSkillTrigger component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class AreaSkillTrigger_Dll : MonoBehaviour {
    }
}
