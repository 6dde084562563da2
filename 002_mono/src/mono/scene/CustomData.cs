/*
 * Sealed subclass of CustomData_Dll adding no members; behaviour is inherited.
 */
using UnityEngine;
using game.mono.data;
using game.mono.mono;
using game.physic;
using pure.utils.mathTools;

namespace mono.scene {
    public sealed class CustomData : CustomData_Dll {
    }
}
