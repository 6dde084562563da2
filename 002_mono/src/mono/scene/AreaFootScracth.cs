/*
 * Sealed subclass of AreaFootScracth_Dll adding no members; behaviour is inherited.
 */
using game.mono.area;

namespace mono.scene {
    public sealed class AreaFootScracth : AreaFootScracth_Dll { }
}
