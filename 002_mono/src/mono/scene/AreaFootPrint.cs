/*
 * Sealed subclass of AreaFootPrint_Dll adding no members; behaviour is inherited.
 */
using game.mono.area;

namespace mono.scene {
    public sealed class AreaFootPrint : AreaFootPrint_Dll {}
}
