/*
 * Sealed subclass of NaviMesh_Dll adding no members; behaviour is inherited.
 */
using game.physic;
using UnityEngine;

namespace mono.scene {
    public sealed class NaviMesh : NaviMesh_Dll {
    }
}
