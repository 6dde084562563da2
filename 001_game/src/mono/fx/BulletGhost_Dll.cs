using UnityEngine;

namespace game.mono.fx {
    /// <summary>
    /// Base of the BulletGhost component (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class BulletGhost_Dll : MonoBehaviour {
    }
}
