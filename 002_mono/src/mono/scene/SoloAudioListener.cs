/*
 * Sealed subclass of SoloAudioListner_Dll marked Obsolete, so any use raises a compiler warning.
 */
using System;
using game.mono.mono;
using UnityEngine;

namespace mono.scene {

    [Obsolete]
    public sealed class SoloAudioListener : SoloAudioListner_Dll {
    }
}
