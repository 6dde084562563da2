/*
 * Sealed subclass of TerrainPrefabOnePiece_Dll with no members of its own; the using aliases fix
 * which Color, Mathf, Vector3 and similar names refer to, though the empty body uses none.
 */
using System;
using pure;
using pure.utils.mathTools;
using UnityEngine;

using game.mono.mono;
using game.mono.terrain;

using Color = UnityEngine.Color;
using Mathf = UnityEngine.Mathf;
using Vector3 = UnityEngine.Vector3;
using Random = UnityEngine.Random;
using Quaternion = UnityEngine.Quaternion;
using Time = UnityEngine.Time;
using Physic = game.physic;

namespace mono.scene {
    public sealed class TerrainPrefabOnePiece : TerrainPrefabOnePiece_Dll {
    }
}
