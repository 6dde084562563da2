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
    public static class GameObjectUtils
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

        private static GameObject s_sceneLife;

        /// <summary>
        /// A root object for things that go with the current scene; DestroySceneLifeObject ends it.
        /// </summary>
        public static GameObject sceneLifeObject
        {
            get
            {
                if (!s_sceneLife) s_sceneLife = new GameObject("[scene life]");
                return s_sceneLife;
            }
        }

        public static void DestroySceneLifeObject()
        {
            if (s_sceneLife) Object.Destroy(s_sceneLife);
            s_sceneLife = null;
        }

        public static GameObject Instantiate(GameObject prefab)
        {
            return prefab ? Object.Instantiate(prefab) : null;
        }

        /// <summary>
        /// The bounds of all renderers under go, or a zero box at its position when it has none.
        /// </summary>
        public static Bounds GetBounds(GameObject go)
        {
            var renderers = go.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0) return new Bounds(go.transform.position, Vector3.zero);
            var b = renderers[0].bounds;
            for (var i = 1; i < renderers.Length; i++) b.Encapsulate(renderers[i].bounds);
            return b;
        }

        /// <summary>
        /// The T on the descendant of root named name, or null.
        /// </summary>
        public static T FindBone<T>(GameObject root, string name) where T : Component
        {
            if (!root) return null;
            foreach (var t in root.GetComponentsInChildren<T>(true))
                if (t.name == name) return t;
            return null;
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

        /// <summary>
        /// An object made at run time for the editor's view only: it is never saved with the scene
        /// or into a build.
        /// </summary>
        public static void MarkEditorTemp(this GameObject go)
        {
            go.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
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
