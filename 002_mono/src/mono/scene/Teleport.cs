/*
 * Sealed subclass of Teleport_Dll adding no members; behaviour is inherited.
 */
using game.mono.mono;
using UnityEngine;

namespace mono.scene {
    public sealed class Teleport : Teleport_Dll {
    }
}
