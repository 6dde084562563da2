/*
 * Sealed subclass of RenderSettingCache_Dll adding no members; behaviour is inherited.
 */
using UnityEngine;

using game.mono.mono;

namespace mono.scene {
    public sealed class RenderSettingCache :
        RenderSettingCache_Dll {
    }
}
