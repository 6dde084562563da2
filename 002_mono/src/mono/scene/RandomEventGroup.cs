/*
 * Sealed subclass of RandomEventGroup_Dll adding no members; behaviour is inherited.
 */
using UnityEngine;
using game.mono.data;

namespace mono.scene {
    public sealed class RandomEventGroup : RandomEventGroup_Dll {
    }
}
