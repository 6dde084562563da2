/*
 * Sealed subclass of MeshBake_Dll adding no members; behaviour is inherited.
 */
using game.mono.fx;

namespace mono.scene {
    public sealed class MeshBake : MeshBake_Dll {
    }
}
