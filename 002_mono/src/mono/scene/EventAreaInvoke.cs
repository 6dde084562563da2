/*
 * Sealed subclass of EventAreaInvoke_Dll adding no members; behaviour is inherited.
 */
using game.mono.area;

namespace mono.scene {
    public sealed class EventAreaInvoke : EventAreaInvoke_Dll {
    }
}
