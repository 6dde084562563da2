/*
 * Sealed subclass of TerrainPrefabIgnore_Dll adding no members; behaviour is inherited.
 */
using game.mono.terrain;

namespace mono.scene {

    public sealed class TerrainPrefabIgnore : TerrainPrefabIgnore_Dll {}
}
