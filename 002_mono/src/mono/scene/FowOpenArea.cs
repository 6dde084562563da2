/*
 * Sealed subclass of FowOpenArea_Dll adding no members; behaviour is inherited.
 */
using game.mono.fow;

namespace mono.scene {
    public sealed class FowOpenArea : FowOpenArea_Dll { }
}
