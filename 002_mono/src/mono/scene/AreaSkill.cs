/*
 * Sealed subclass of AreaSkill_Dll adding no members; behaviour is inherited.
 */
using game.mono.area;

namespace mono.scene {
    public sealed class AreaSkill : AreaSkill_Dll {}
}
