/*
 * Sealed subclass of TerrainLayerArea_Dll adding no members; behaviour is inherited.
 */
using UnityEngine;
using game.mono.area;

namespace mono.scene {
    public sealed class TerrainLayerArea : TerrainLayerArea_Dll {}
}
