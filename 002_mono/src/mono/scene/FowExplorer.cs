/*
 * Sealed subclass of FowExploror_Dll adding no members; behaviour is inherited.
 */
using game.mono.fow;

namespace mono.scene {
    public sealed class FowExplorer : FowExploror_Dll {
    }
}
