/*
 * Sealed subclass of FakeShadowLight_Dll adding no members; behaviour is inherited.
 */
using game.mono.shadow;

namespace mono.shadow {
    public sealed class FakeShadowLight : FakeShadowLight_Dll {
    }
}
