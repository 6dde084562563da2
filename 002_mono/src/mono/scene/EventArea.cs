/*
 * Sealed subclass of EventArea_Dll adding no members; behaviour is inherited.
 */
using UnityEngine;
using game.mono.area;

namespace mono.scene {
    public sealed class EventArea : EventArea_Dll {}
}
