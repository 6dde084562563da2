using pure.assetdb;
using pure.refactor;
using UnityEngine;

namespace game.mono.data.npc
{
    /// <summary>
    /// 为了加速场景启动, 预制体也需要预设编号
    /// 预制体编号 "Npc/{id}" 索引, Loader阶段进行读取
    /// </summary>
    public abstract class NpcPrefab_Dll : MonoBehaviour
    {
        /// <summary>
        /// The loader finds the prefab as "Npc/{id}", so changing this editor-assigned id breaks
        /// that lookup.
        /// </summary>
        [ComponentGUID]
        public long id;
        
        /// <summary>
        /// 预制体
        /// </summary>
        [AssetPtr(typeof(GameObject), "Npc Prefab")]
        public AssetPtr prefab = new AssetPtr();
    }
}
