/*
 * Subclass of TerrainMeshCut_Dll adding no members; behaviour is inherited from it.
 */
using game.mono.terrain;

namespace mono.scene {
    public class TerrainMeshCut : TerrainMeshCut_Dll {
    }
}
