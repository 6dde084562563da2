using UnityEngine;

namespace game.mono.data {
    /// <summary>
    /// Base of the AnimatorStarter component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class AnimatorStarter_Dll : MonoBehaviour {
    }
}
