/*
 * Sealed subclass of SoloPlayerFollower_Dll adding no members; behaviour is inherited.
 */
using game.mono.mono;

namespace mono.scene {
    public sealed class SoloPlayerFollower : SoloPlayerFollower_Dll {
    }
}
