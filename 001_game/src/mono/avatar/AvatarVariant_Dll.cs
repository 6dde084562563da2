using UnityEngine;

namespace game.mono.avatar {
    /// <summary>
    /// Base of the AvatarVariant asset (mono.dll). No code in the tree reads or calls members of it, so it
    /// declares none.
    /// </summary>
    public abstract class AvatarVariant_Dll : ScriptableObject {
    }
}
