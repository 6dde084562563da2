/*
 * Subclass of PathWayPoint_Dll adding no members; behaviour is inherited from it.
 */
using game.mono.mono;
using UnityEngine;

namespace mono.scene {
    public class PathWayPoint : PathWayPoint_Dll {
    }
}
