using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.memory
{
    /// <summary>
    /// Instances of prefabs kept for reuse: Get hands out a parked instance of the prefab or a new
    /// one, Back parks it again (inactive, under the pool root). Each prefab is pooled for a life:
    /// SceneLife pools are cleared when a scene goes, LongLife ones when asked.
    /// </summary>
    public static partial class GameObjectPool
    {
        private class Pool
        {
            public GameObject prefab;
            public LifeMode life;
            public readonly Stack<GameObject> parked = new Stack<GameObject>();
        }

        private static readonly Dictionary<GameObject, Pool> s_byPrefab = new Dictionary<GameObject, Pool>();
        private static readonly Dictionary<GameObject, Pool> s_byInstance = new Dictionary<GameObject, Pool>();
        private static Transform s_root;

        private static Transform root
        {
            get
            {
                if (!s_root)
                {
                    var go = new GameObject("[pool]");
                    go.SetActive(false);
                    go.transform.SetParent(GameObjectUtils.longLiveObject.transform, false);
                    s_root = go.transform;
                }

                return s_root;
            }
        }

        private static Pool pool_of(GameObject prefab, LifeMode life)
        {
            if (!s_byPrefab.TryGetValue(prefab, out var p))
            {
                p = new Pool { prefab = prefab, life = life };
                s_byPrefab.Add(prefab, p);
            }

            return p;
        }

        public static GameObject Get(this GameObject prefab, LifeMode life)
        {
            if (!prefab) return null;
            var p = pool_of(prefab, life);
            while (p.parked.Count > 0)
            {
                var go = p.parked.Pop();
                if (!go) continue;
                go.transform.SetParent(null, false);
                var info = go.GetComponent<GameObjectPoolInfo>();
                if (info && info.autoLayer) go.transform.SetLayerRecusive(prefab.layer);
                return go;
            }

            var inst = Object.Instantiate(prefab);
            if (!inst.GetComponent<GameObjectPoolInfo>()) inst.AddComponent<GameObjectPoolInfo>();
            s_byInstance[inst] = p;
            return inst;
        }

        /// <summary>
        /// Parks an instance made by Get; any other object is destroyed. owner is the component
        /// that gives it back, named in the log when the object is not pooled.
        /// </summary>
        public static void Back(this GameObject go, Object owner = null)
        {
            if (!go) return;
            if (!s_byInstance.TryGetValue(go, out var p))
            {
                if (owner) debug.GlobalLogger.Warn(go.name + " is not pooled, destroyed for " + owner.name);
                Object.Destroy(go);
                return;
            }

            go.transform.SetParent(root, false);
            p.parked.Push(go);
        }

        public static void PreInstantiate(GameObject prefab, LifeMode life, int count)
        {
            if (!prefab) return;
            var p = pool_of(prefab, life);
            for (var i = p.parked.Count; i < count; i++)
            {
                var inst = Object.Instantiate(prefab, root, false);
                if (!inst.GetComponent<GameObjectPoolInfo>()) inst.AddComponent<GameObjectPoolInfo>();
                s_byInstance[inst] = p;
                p.parked.Push(inst);
            }
        }

        public static bool Contains(GameObject prefab) => prefab && s_byPrefab.ContainsKey(prefab);

        public static bool isUsingPrefab(GameObject instance, GameObject prefab)
        {
            return instance && s_byInstance.TryGetValue(instance, out var p) && p.prefab == prefab;
        }

        public static bool TryGetPrefab(string name, LifeMode life, out GameObject prefab)
        {
            foreach (var p in s_byPrefab.Values)
            {
                if (p.life == life && p.prefab && p.prefab.name == name)
                {
                    prefab = p.prefab;
                    return true;
                }
            }

            prefab = null;
            return false;
        }

        public static List<GameObject> GetPoolingPrefabs(LifeMode life)
        {
            var ret = new List<GameObject>();
            foreach (var p in s_byPrefab.Values)
                if (p.life == life && p.prefab) ret.Add(p.prefab);
            return ret;
        }

        /// <summary>
        /// Destroys the parked instances of the pools of that life; instances in use stay.
        /// </summary>
        public static void ClearPool(LifeMode life)
        {
            foreach (var p in s_byPrefab.Values)
            {
                if (p.life != life) continue;
                while (p.parked.Count > 0)
                {
                    var go = p.parked.Pop();
                    s_byInstance.Remove(go);
                    if (go) Object.Destroy(go);
                }
            }
        }

        /// <summary>
        /// Clears the pools of that life and forgets their prefabs.
        /// </summary>
        public static void PurgePool(LifeMode life)
        {
            ClearPool(life);
            var gone = new List<GameObject>();
            foreach (var kv in s_byPrefab)
                if (kv.Value.life == life) gone.Add(kv.Key);
            foreach (var g in gone) s_byPrefab.Remove(g);
        }
    }
}
