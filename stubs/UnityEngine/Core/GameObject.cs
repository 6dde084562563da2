// Stand-in for the Unity engine: GameObject (active state, components, lookup, messages).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        // the activity the lifecycle last saw (OnEnable/OnDisable were sent for it)
        internal bool m_LifeActive;
        private string m_Tag = "Untagged";
        private Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_Transform = rect ? Lifecycle.Construct<RectTransform>(this) : Lifecycle.Construct<Transform>(this);
            m_Components.Add(m_Transform);
            World.Register(this);
            m_LifeActive = true;
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = m_Transform;
            t.CopyFrom(old);
            m_Components[m_Components.IndexOf(old)] = t;
            m_Transform = t;
            old.m_Destroyed = true;
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        /// <summary>
        /// Any int is stored here, while Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// In this stub any string is accepted and null or empty becomes "Untagged"; Unity logs an
        /// error for a tag not defined in its tag manager, and CompareTag below is a plain string
        /// comparison.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string tag) => m_Tag == tag;
        /// <summary>
        /// Every object not marked DontDestroyOnLoad reports the active scene here, while Unity
        /// reports the scene the object was actually loaded into.
        /// </summary>
        public SceneManagement.Scene scene => m_Transform.root.gameObject.m_DontDestroyOnLoad ? SceneManagement.SceneManager.DontDestroyScene : SceneManagement.SceneManager.GetActiveScene();

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.parent) if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // On a destroyed object this stub returns silently, while Unity throws
            // MissingReferenceException when a destroyed GameObject is used.
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            Lifecycle.RefreshActive(this);
        }

        // ---- components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            // A destroyed object gives null here instead of the MissingReferenceException Unity
            // throws.
            if (m_Destroyed) return null;
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform))
            {
                if (m_Transform is RectTransform rt) return rt;
                ReplaceTransform(Lifecycle.Construct<RectTransform>(this));
                return m_Transform;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && GetComponent(req) == null) AddComponent(req);
                }
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogWarning($"Can't add component '{componentType.Name}' to {name} because such a component is already added to the game object!");
                return null;
            }
            var c = (Component)Lifecycle.Construct(componentType, this);
            m_Components.Add(c);
            Lifecycle.ComponentAdded(c);
            return c;
        }

        private static bool Matches(Component c, Type type) => c != null && !c.m_Destroyed && type.IsInstanceOfType(c);

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (Matches(c, type)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }

        public Component[] GetComponents(Type type)
        {
            var r = new List<Component>();
            GetComponents(type, r);
            return r.ToArray();
        }
        public void GetComponents(Type type, List<Component> results)
        {
            results.Clear();
            foreach (Component c in m_Components) if (Matches(c, type)) results.Add(c);
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            GetComponents(r);
            return r.ToArray();
        }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components) if (Matches(c, typeof(T))) results.Add((T)(object)c);
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> into, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components)
            {
                if (Matches(c, type)) { into.Add(c); if (firstOnly) return; }
            }
            for (int i = 0; i < m_Transform.childCount; i++)
            {
                m_Transform.GetChild(i).gameObject.CollectInChildren(type, includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var r = new List<Component>();
            CollectInChildren(type, includeInactive, r, true);
            return r.Count > 0 ? r[0] : null;
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var r = new List<Component>();
            CollectInChildren(type, includeInactive, r, false);
            return r.ToArray();
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            GetComponentsInChildren(includeInactive, r);
            return r.ToArray();
        }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            var r = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, r, false);
            results.Clear();
            foreach (Component c in r) results.Add((T)(object)c);
        }

        private List<Component> CollectInParent(Type type, bool includeInactive, bool firstOnly)
        {
            var r = new List<Component>();
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                GameObject g = t.gameObject;
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (Component c in g.m_Components)
                {
                    if (Matches(c, type)) { r.Add(c); if (firstOnly) return r; }
                }
            }
            return r;
        }

        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            List<Component> r = CollectInParent(type, includeInactive, true);
            return r.Count > 0 ? r[0] : null;
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component[] GetComponentsInParent(Type type) => GetComponentsInParent(type, false);
        public Component[] GetComponentsInParent(Type type, bool includeInactive) => CollectInParent(type, includeInactive, false).ToArray();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var r = new List<T>();
            GetComponentsInParent(includeInactive, r);
            return r.ToArray();
        }
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (Component c in CollectInParent(typeof(T), includeInactive, false)) results.Add((T)(object)c);
        }

        // ---- lookup
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject g in World.Roots())
            {
                if (!g.activeInHierarchy) continue;
                if (slash < 0)
                {
                    GameObject hit = name.StartsWith("/") ? (g.name == first ? g : null) : FindActiveByName(g, first);
                    if (hit != null) return hit;
                }
                else if (g.name == first)
                {
                    Transform t = g.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }

        private static GameObject FindActiveByName(GameObject g, string name)
        {
            if (!g.m_ActiveSelf) return null;
            if (g.name == name) return g;
            for (int i = 0; i < g.transform.childCount; i++)
            {
                GameObject hit = FindActiveByName(g.transform.GetChild(i).gameObject, name);
                if (hit != null) return hit;
            }
            return null;
        }

        internal override void OnStandInDestroy()
        {
            Lifecycle.DestroyGameObject(this);
        }

        internal void MarkDestroyed() { m_Destroyed = true; }
    }
}
