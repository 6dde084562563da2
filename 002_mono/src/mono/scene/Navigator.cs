/*
 * Sealed subclass of Navigator_Dll adding no members; behaviour is inherited.
 */
using game.physic;
using UnityEngine;

namespace mono.scene {
    public sealed class Navigator : Navigator_Dll {
    }
}
