/*
 * Sealed subclass of EntityTicker_Dll adding no members; behaviour is inherited.
 */
using game.mono.mono;
using UnityEngine;

namespace mono.scene {
    public sealed class EntityTicker : EntityTicker_Dll {
    }
}
