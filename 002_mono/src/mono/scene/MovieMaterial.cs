/*
 * Sealed subclass of MovieMaterial_Dll adding no members; behaviour is inherited.
 */
using UnityEngine;
using game.mono.fx;

namespace mono.scene {
    public sealed class MovieMaterial :
        MovieMaterial_Dll {
    }
}
