// Stand-in for the Unity engine: the registry of live objects (the loaded scene) that lookups and the frame loop walk.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.StandIn
{
    internal static class World
    {
        private static readonly List<GameObject> s_All = new List<GameObject>();
        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> s_Scriptables = new List<ScriptableObject>();

        public static void Register(GameObject go) { s_All.Add(go); s_Roots.Add(go); }
        public static void Unregister(GameObject go) { s_All.Remove(go); s_Roots.Remove(go); }
        public static void Root(GameObject go) { if (!go.m_Destroyed && !s_Roots.Contains(go)) s_Roots.Add(go); }
        public static void Unroot(GameObject go) { s_Roots.Remove(go); }
        public static int RootIndex(GameObject go) => s_Roots.IndexOf(go);
        public static void SetRootIndex(GameObject go, int index)
        {
            if (!s_Roots.Remove(go)) return;
            s_Roots.Insert(Math.Max(0, Math.Min(index, s_Roots.Count)), go);
        }

        public static GameObject[] Roots() => s_Roots.ToArray();
        public static GameObject[] All() => s_All.ToArray();

        public static void Track(MonoBehaviour mb) { if (!s_Behaviours.Contains(mb)) s_Behaviours.Add(mb); }
        public static void Untrack(MonoBehaviour mb) { s_Behaviours.Remove(mb); }
        public static MonoBehaviour[] Behaviours() => s_Behaviours.ToArray();

        public static IEnumerable<Object> Enumerate(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                foreach (ScriptableObject so in s_Scriptables.ToArray()) if (type.IsInstanceOfType(so) && !so.m_Destroyed) yield return so;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                foreach (GameObject g in All()) if (includeInactive || g.activeInHierarchy) yield return g;
            }
            if (!type.IsClass || typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
            {
                foreach (GameObject g in All())
                {
                    if (!includeInactive && !g.activeInHierarchy) continue;
                    foreach (Component c in g.m_Components.ToArray()) if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
                }
            }
        }

        // the objects a single scene load removes: every root not kept by DontDestroyOnLoad
        public static void UnloadScene()
        {
            foreach (GameObject g in Roots()) if (!g.m_DontDestroyOnLoad) Object.DestroyNow(g);
        }
    }
}
