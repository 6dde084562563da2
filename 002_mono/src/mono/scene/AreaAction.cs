/*
 * Sealed subclass of AreaAction_Dll adding no members; behaviour is inherited.
 */
using game.mono.area;

namespace mono.scene {
    public sealed class AreaAction : AreaAction_Dll {
    }
}
