/*
 * Sealed subclass of Culling25D_Dll adding no members; behaviour is inherited.
 */
using game.mono.isomono;

namespace mono.scene {
    public sealed class Culling25D : Culling25D_Dll {
    }
}
