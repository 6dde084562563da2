/*
 * Sealed subclass of PlaceRoot_Dll adding no members; behaviour is inherited.
 */
using game.mono.fow;
using game.mono.mono;
using UnityEngine;

namespace mono.scene {
    public sealed class PlaceRoot : PlaceRoot_Dll {
    }
}
