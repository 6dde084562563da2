/*
 * ShaderCollection is a static list of shaders, filled by the shader warm-up and searched by name.
 * PreloadAsset looks a prefab up in AssetDB, reads it with scene lifetime and instantiates one
 * copy; Destroy releases both the instance and the asset record and resets the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using pure.utils.memory;
using pure.assetdb;
using pure.lua;
using XLua;
using pure.utils.task;

namespace game.entry
{
    public static class ShaderCollection
    {
        private static readonly List<Shader> s_cache = new List<Shader>();
        public static void Add(Shader s)
        {
            s_cache.Add(s);
        }
        public static void Clear()
        {
            s_cache.Clear();
        }
        /// <summary>
        /// Linear scan in insertion order; with duplicate names the first one added is returned,
        /// and null when nothing matches.
        /// </summary>
        public static Shader Find(string n)
        {
            foreach (var i in s_cache)
            {
                if (i.name == n)
                    return i;
            }
            return null;
        }
    }
    public class PreloadAsset {

        public GameObject instance;
        private Asset_Prefab _asset;
        internal IEnumerator Read(string name) {
            _asset = AssetDB.instance.SelectOne<Asset_Prefab>(AssetType.Prefab, name);
            // When the prefab is not registered, Read ends without an instance, and callers test
            // instance to detect that.
            if (_asset != null)
            {
                var task = AssetUtils.Read<GameObject>(name, AssetLife.SceneLife);
                while (!task.isDone)
                    yield return null;
                var prefab = task.asset;
                if (prefab)
                    instance = GameObject.Instantiate(prefab);
            }
        }
        internal void Destroy() {
            if (instance)
            {
                MonoBehaviour.DestroyImmediate(instance);
            }
            if (_asset != null)
            {
                _asset.DestroyImmediate();
            }
            // Both fields are reset so a later Destroy does nothing and Read can start again.
            instance = null;
            _asset = null;
        }
    }
}
