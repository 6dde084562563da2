/*
 * Sealed subclass of Plot_Dll adding no members; behaviour is inherited.
 */
using game.mono.mono;
using pure.ticker;
using UnityEngine;

namespace mono.scene {
    public sealed class Plot : Plot_Dll {
    }
}
