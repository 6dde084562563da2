/*
 * Sealed subclass of AreaRenderer_Dll adding no members; behaviour is inherited.
 */
using game.mono.area;

namespace mono.scene {
    public sealed class AreaRenderer : AreaRenderer_Dll { }
}
