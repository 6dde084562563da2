/*
 * Sealed subclass of DistortPlane_Dll adding no members; behaviour is inherited.
 */
using game.mono.screen;

namespace mono.screen {
    public sealed class DistortPlane : DistortPlane_Dll {
    }
}
