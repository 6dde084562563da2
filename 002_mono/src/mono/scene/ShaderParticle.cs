/*
 * Sealed ShaderParticle_Dll subclass marked ExecuteAlways, running in the editor and in play mode.
 */
using game.mono.fx;
using UnityEngine;

namespace mono.scene {
    [ExecuteAlways]
    public sealed class ShaderParticle : ShaderParticle_Dll {
    }
}
