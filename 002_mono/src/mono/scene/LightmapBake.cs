/*
 * Sealed subclass of pure.scene.LightmapBake_Dll adding no members of its own.
 */
using UnityEngine;

namespace mono.scene {
    public sealed class LightmapBake : pure.scene.LightmapBake_Dll {
    }
}
