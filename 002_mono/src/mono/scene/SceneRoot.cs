/*
 * Sealed subclass of SceneRoot_Dll adding no members; behaviour is inherited.
 */
using game.mono.mono;
using game.physic;
using pure.ticker;

using UnityEngine;

using Time = UnityEngine.Time;

namespace mono.scene {
    public sealed class SceneRoot : SceneRoot_Dll {
    }
}
