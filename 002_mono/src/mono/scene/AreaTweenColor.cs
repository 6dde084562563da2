/*
 * Sealed subclass of AreaTweenColor_Dll adding no members; behaviour is inherited.
 */
using game.mono.area;

namespace mono.scene {
    public sealed class AreaTweenColor : AreaTweenColor_Dll {}
}
