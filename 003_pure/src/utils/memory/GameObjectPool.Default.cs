using UnityEngine;

namespace pure.utils.memory
{
    public static partial class GameObjectPool
    {
        /// <summary>
        /// Get for a prefab pooled with the scene: the pool goes when the scene goes.
        /// </summary>
        public static GameObject Get(this GameObject prefab) => Get(prefab, LifeMode.SceneLife);
    }
}
