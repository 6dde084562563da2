/*
 * Subclass of PlaceAutoModeSetting_Dll adding no members; behaviour is inherited from it.
 */
using game.mono.mono;

namespace mono.scene {
    public class PlaceAutoModeSetting : PlaceAutoModeSetting_Dll {
    }
}
