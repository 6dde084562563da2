// Stand-in for the Unity engine: Resources and AssetBundle, loading only what the host registered through
// UnityEngine.StandIn.Player.AddResource / AddAssetBundle (a bundle hands out copies of it, new at each open), and
// their requests (AsyncOperations that are done at once).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public class AssetBundleRequest : ResourceRequest
    {
        internal Object[] m_All = new Object[0];
        public new Object asset => m_Asset;
        public Object[] allAssets => m_All;
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle => m_Bundle;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Registry = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        private static string Key(string path) => path.Replace('\\', '/').Trim('/');
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            return s_Registry.TryGetValue(Key(path), out Object o) && Object.IsAlive(o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        // the engine's built-in resources exist always: an unregistered one is made on first use
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            string key = "builtin:" + Key(path);
            if (s_Registry.TryGetValue(key, out Object o) && o is T t) return t;
            if (typeof(T).IsAbstract) return null;
            t = (T)Activator.CreateInstance(typeof(T), true);
            t.name = System.IO.Path.GetFileNameWithoutExtension(path);
            s_Registry[key] = t;
            return t;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var r = new List<T>();
            foreach (Object o in World.Enumerate(typeof(T), true)) r.Add((T)o);
            foreach (Object o in s_Registry.Values) if (o is T t && Object.IsAlive(o) && !r.Contains(t)) r.Add(t);
            return r.ToArray();
        }

        /// <summary>
        /// Nothing is unloaded here and only a managed GC.Collect runs, whereas Unity also frees
        /// the assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            GC.Collect();
            return op;
        }
    }

    public sealed class AssetBundle : Object
    {
        internal static readonly Dictionary<string, AssetBundle> s_Registered = new Dictionary<string, AssetBundle>();
        private static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        private readonly List<Object> m_Content = new List<Object>();
        private readonly List<Object> m_Assets = new List<Object>();

        internal AssetBundle(IEnumerable<Object> assets) { m_Content.AddRange(assets); }

        /// <summary>
        /// Always false in this stub, unlike Unity, which gives true for a bundle built from
        /// scenes.
        /// </summary>
        public bool isStreamedSceneAssetBundle => false;

        public static AssetBundle LoadFromFile(string path)
        {
            if (path == null || !s_Registered.TryGetValue(path.Replace('\\', '/'), out AssetBundle b))
            {
                Debug.LogError($"Unable to open archive file: {path}");
                return null;
            }
            if (s_Loaded.Contains(b))
            {
                Debug.LogError($"The AssetBundle '{path}' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            b.m_Destroyed = false;
            // each open hands out its own copies of the registered content, kept through scene loads like assets
            b.m_Assets.Clear();
            foreach (Object o in b.m_Content)
            {
                Object c = Instantiate(o);
                c.name = o.name;
                DontDestroyOnLoad(c);
                b.m_Assets.Add(c);
            }
            s_Loaded.Add(b);
            return b;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { m_Bundle = LoadFromFile(path) };
            r.Complete();
            return r;
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => s_Loaded.ToArray();

        private static bool NameMatches(Object o, string name)
        {
            if (string.Equals(o.name, name, StringComparison.OrdinalIgnoreCase)) return true;
            string file = System.IO.Path.GetFileNameWithoutExtension(name.Replace('\\', '/'));
            return string.Equals(o.name, file, StringComparison.OrdinalIgnoreCase);
        }

        public bool Contains(string name) => m_Assets.Exists(o => NameMatches(o, name));

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public Object LoadAsset(string name, Type type) => m_Assets.Find(o => NameMatches(o, name) && type.IsInstanceOfType(o));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Object a = LoadAsset(name, type);
            var r = new AssetBundleRequest { m_Asset = a, m_All = a != null ? new[] { a } : new Object[0] };
            r.Complete();
            return r;
        }

        public Object[] LoadAllAssets() => m_Assets.ToArray();
        public T[] LoadAllAssets<T>() where T : Object
        {
            var r = new List<T>();
            foreach (Object o in m_Assets) if (o is T t) r.Add(t);
            return r.ToArray();
        }
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            T[] all = LoadAllAssets<T>();
            var r = new AssetBundleRequest { m_All = all, m_Asset = all.Length > 0 ? all[0] : null };
            r.Complete();
            return r;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(this);
            if (unloadAllLoadedObjects) foreach (Object o in m_Assets) DestroyNow(o);
            m_Destroyed = true;
        }
    }
}
