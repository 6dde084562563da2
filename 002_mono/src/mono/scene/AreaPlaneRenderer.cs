/*
 * Sealed subclass of AreaPlaneRenderer_Dll adding no members; behaviour is inherited.
 */
using game.mono.isomono;
using UnityEngine;

namespace mono.scene {
    public sealed class AreaPlaneRenderer : AreaPlaneRenderer_Dll {
    }
}
