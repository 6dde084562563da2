/*
 * Sealed subclass of NpcRegion_Dll adding no members; behaviour is inherited.
 */
using game.mono.data.npc;
using game.physic;

namespace mono.scene {
    public sealed class NpcRegion : NpcRegion_Dll {
    }
}
