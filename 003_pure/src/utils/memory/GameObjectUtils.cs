using System.Collections.Generic;
using System.Text;
using pure.scene;
using UnityEngine;

namespace pure.utils.memory
{
    /// <summary>
    /// Scene object helpers: the object that lives as long as the program, hierarchy paths, and
    /// the lookup of scene objects by the ids their scene's collections give them.
    /// </summary>
    public static partial class GameObjectUtils
    {
        private static GameObject s_longLive;
        private static readonly List<InstanceIdCollection_Dll> s_collections = new List<InstanceIdCollection_Dll>();

        /// <summary>
        /// A root object kept across scene loads, made on first use.
        /// </summary>
        public static GameObject longLiveObject
        {
            get
            {
                if (!s_longLive)
                {
                    s_longLive = new GameObject("[long live]");
                    Object.DontDestroyOnLoad(s_longLive);
                }

                return s_longLive;
            }
        }

        /// <summary>
        /// Sets the active state only when it changes.
        /// </summary>
        public static void SetActive(GameObject go, bool active)
        {
            if (go && go.activeSelf != active)
                go.SetActive(active);
        }

        public static void DestroyImmediate(Object o)
        {
            if (o) Object.DestroyImmediate(o);
        }

        /// <summary>
        /// The names from the root (or from stopAt, excluded) down to t, joined with '/'.
        /// </summary>
        public static string GetFullPath(this Transform t, Transform stopAt = null)
        {
            if (!t) return string.Empty;
            var names = new List<string>();
            for (var c = t; c && c != stopAt; c = c.parent)
                names.Add(c.name);
            names.Reverse();
            var sb = new StringBuilder();
            for (var i = 0; i < names.Count; i++)
            {
                if (i > 0) sb.Append('/');
                sb.Append(names[i]);
            }

            return sb.ToString();
        }

        public static void RemoveAllChildren(this Transform t)
        {
            for (var i = t.childCount - 1; i >= 0; i--)
                Object.Destroy(t.GetChild(i).gameObject);
        }

        public static void SetLayerRecusive(this Transform t, int layer)
        {
            t.gameObject.layer = layer;
            for (var i = 0; i < t.childCount; i++)
                t.GetChild(i).SetLayerRecusive(layer);
        }

        internal static void Add(InstanceIdCollection_Dll c)
        {
            if (!s_collections.Contains(c)) s_collections.Add(c);
        }

        internal static void Remove(InstanceIdCollection_Dll c)
        {
            s_collections.Remove(c);
        }

        /// <summary>
        /// The object a scene collection knows under id, or null.
        /// </summary>
        public static T InstanceIdToObject<T>(int id) where T : Object
        {
            foreach (var c in s_collections)
                if (c && c.TryGet(id, out T o))
                    return o;
            return null;
        }
    }
}
