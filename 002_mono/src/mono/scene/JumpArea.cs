/*
 * Sealed subclass of JumpArea_Dll adding no members; behaviour is inherited.
 */
using game.mono.mono;
using UnityEngine;

namespace mono.scene {
    public sealed class JumpArea : JumpArea_Dll {
    }
}
