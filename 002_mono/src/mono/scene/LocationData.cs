/*
 * Subclass of LocationData_Dll adding no members; behaviour is inherited from it.
 */
using game.mono.mono;

namespace mono.scene {
    public class LocationData : LocationData_Dll {
    }
}
