/*
 * Sealed subclass of ReflectCamera_Dll adding no members; behaviour is inherited.
 */
using UnityEngine;

using game.mono.mono;

namespace mono.scene {
    public sealed class ReflectCamera : ReflectCamera_Dll {
    }
}
