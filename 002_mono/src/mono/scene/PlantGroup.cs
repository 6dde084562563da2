/*
 * Sealed subclass of PlantGroup_Dll adding no members; behaviour is inherited.
 */
using game.mono.plant;

namespace mono.scene {
    public sealed class PlantGroup : PlantGroup_Dll {
    }
}
