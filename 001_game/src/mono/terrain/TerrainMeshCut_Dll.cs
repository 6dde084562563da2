/*
 * Serialized settings for cutting a source mesh into grid cells: the source MeshFilter, the scene
 * size (default 256 by 256) and the cell size (default 16).
 */
using pure.assetdb;
using pure.refactor;
using pure.utils.memory;
using UnityEngine;

using pure.utils.debug;
using pure.utils.mathTools;
using pure.utils.task;
using UnityEngine.Rendering;

namespace game.mono.terrain {
    public abstract class TerrainMeshCut_Dll : MonoBehaviour {
        [Label("显示子物体")]
        public bool displayChild;
        [Label("切割源")]
        public MeshFilter source;
        [Label("场景大小")]
        public Vector2Int sceneSize = new Vector2Int(256, 256);
        [Label("切割格大小")]
        public float gridSize = 16;
    }
}
