/*
 * Sealed subclass of Occlusion_Dll adding no members; behaviour is inherited.
 */
using game.mono.shadow;

namespace mono.shadow {

    public sealed class Occlusion : Occlusion_Dll { }
}
