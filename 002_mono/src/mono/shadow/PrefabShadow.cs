/*
 * Sealed subclass of PrefabShadow_Dll adding no members; behaviour is inherited.
 */
using game.mono.shadow;

namespace mono.shadow {
    public sealed class PrefabShadow :
        PrefabShadow_Dll {
    }
}
