/*
 * Sealed subclass of SceneStarter_Dll adding no members; behaviour is inherited.
 */
using game.mono.mono;

namespace mono.scene {
    public sealed class SceneStarter : SceneStarter_Dll {
    }
}
