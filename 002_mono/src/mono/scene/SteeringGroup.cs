/*
 * Sealed subclass of SteeringGroup_Dll adding no members; behaviour is inherited.
 */
using game.mono.steer;
using UnityEngine;

namespace mono.scene {
    public sealed class SteeringGroup : SteeringGroup_Dll {
    }
}
