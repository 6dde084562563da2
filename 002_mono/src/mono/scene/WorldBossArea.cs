/*
 * Sealed subclass of WorldBossArea_Dll adding no members; behaviour is inherited.
 */
using game.mono.mono;

namespace mono.scene {
    public sealed class WorldBossArea : WorldBossArea_Dll {
    }
}
