/*
 * Sealed subclass of AreaSkillTrigger_Dll adding no members; behaviour is inherited.
 */
using game.mono.area;
using UnityEngine;

namespace mono.scene {
    public sealed class AreaSkillTrigger : AreaSkillTrigger_Dll {}
}
