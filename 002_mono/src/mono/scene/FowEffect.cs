/*
 * Sealed subclass of FowEffect_Dll adding no members; behaviour is inherited.
 */
using game.mono.fow;

namespace mono.scene {
    public sealed class FowEffect : FowEffect_Dll {
    }
}
