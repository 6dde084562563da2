/*
 * Sealed subclass of AreaFootEffect_Dll adding no members; the imported names go unused here.
 */
using System;
using game.mono.area;
using game.physic;
using UnityEngine;
using pure;
using game.mono.fx;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;

namespace mono.scene {
    public sealed class AreaFootEffect : AreaFootEffect_Dll {
    }
}
