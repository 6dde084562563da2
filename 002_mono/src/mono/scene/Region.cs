/*
 * Sealed subclass of Region_Dll adding no members; behaviour is inherited.
 */
using game.mono.mono;
using UnityEngine;

namespace mono.scene {
    public sealed class Region : Region_Dll {
    }
}
