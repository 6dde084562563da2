/*
 * Sealed subclass of AreaRendererGroup_Dll adding no members; behaviour is inherited.
 */
using game.mono.area;

namespace mono.scene {
    public sealed class AreaRendererGroup : AreaRendererGroup_Dll {
    }
}
