// Stand-in for the Unity engine: how the engine sends a MonoBehaviour its messages (Awake, OnEnable, Start, OnDisable,
// OnDestroy, SendMessage), found by reflection on private and public instance methods, base classes included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.StandIn
{
    internal static class Lifecycle
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        // the most derived instance method of that name taking no argument, else one taking one argument
        public static MethodInfo FindMethod(Type type, string name)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, name), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    MethodInfo oneArg = null;
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0) { found = m; break; }
                        if (n == 1 && oneArg == null) oneArg = m;
                    }
                    found ??= oneArg;
                }
                s_Methods[(type, name)] = found;
                return found;
            }
        }

        public static object Construct(Type type, GameObject go)
        {
            GameObject prev = Component.s_Constructing;
            Component.s_Constructing = go;
            try { return Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { Component.s_Constructing = prev; }
        }

        public static T Construct<T>(GameObject go) where T : Component => (T)Construct(typeof(T), go);

        private static void Invoke(Object target, MethodInfo m, object arg, bool hasArg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : ps[0].HasDefaultValue ? ps[0].DefaultValue : null };
                object r = m.Invoke(target, args);
                // Any message that returns an IEnumerator is started as a coroutine, Awake
                // included, whereas Unity runs Awake only as a plain method.
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
        }

        // sends a message without argument; true if the receiver has it
        public static bool Send(Object target, string message)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null) return false;
            Invoke(target, m, null, false);
            return true;
        }

        public static bool SendToObject(GameObject go, string message, object value)
        {
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), message);
                if (m == null) continue;
                any = true;
                Invoke(c, m, value, value != null);
            }
            return any;
        }

        // ---- state changes
        public static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            World.Track(mb);
            if (mb.m_GameObject.m_LifeActive && mb.m_GameObject.activeInHierarchy)
            {
                Awake(mb);
                if (mb.enabled && !mb.m_Destroyed) Enable(mb);
            }
        }

        private static void Awake(MonoBehaviour mb)
        {
            if (mb.m_Awoken) return;
            mb.m_Awoken = true;
            Send(mb, "Awake");
        }

        private static void Enable(MonoBehaviour mb)
        {
            if (mb.m_EnabledSent || mb.m_Destroyed) return;
            mb.m_EnabledSent = true;
            Send(mb, "OnEnable");
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnabledSent) return;
            mb.m_EnabledSent = false;
            Send(mb, "OnDisable");
        }

        public static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken) return;
            if (mb.enabled) Enable(mb); else Disable(mb);
        }

        // brings the messages of go and its descendants in line with their activity in the hierarchy
        public static void RefreshActive(GameObject go)
        {
            if (go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (now != go.m_LifeActive)
            {
                go.m_LifeActive = now;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (now)
                    {
                        Awake(mb);
                        if (mb.enabled && go.activeInHierarchy) Enable(mb);
                    }
                    else
                    {
                        Disable(mb);
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) RefreshActive(child.gameObject);
        }

        public static void BeforeDestroy(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            Disable(mb);
            mb.StopAllCoroutines();
            mb.CancelInvoke();
            if (mb.m_Awoken) Send(mb, "OnDestroy");
            World.Untrack(mb);
        }

        public static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) { Disable(mb); mb.StopAllCoroutines(); mb.CancelInvoke(); }
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
            Transform t = go.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else World.Unroot(go);
            t.m_Parent = null;
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) World.Untrack(mb);
                }
                g.m_LifeActive = false;
                g.MarkDestroyed();
                World.Unregister(g);
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.transform.m_Children) Collect(c.gameObject, into);
        }

        public static void ScriptableCreated(ScriptableObject so)
        {
            World.s_Scriptables.Add(so);
            Send(so, "Awake");
            Send(so, "OnEnable");
        }

        // ---- frame phases, run by Player
        public static void RunStarts()
        {
            for (int guard = 0; guard < 8; guard++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in World.Behaviours())
                {
                    if (mb.m_Started || !mb.m_EnabledSent || mb.m_Destroyed) continue;
                    mb.m_Started = true;
                    any = true;
                    Send(mb, "Start");
                }
                if (!any) return;
            }
        }

        public static void RunUpdate(string message)
        {
            foreach (MonoBehaviour mb in World.Behaviours())
            {
                if (!mb.m_Started || !mb.m_EnabledSent || mb.m_Destroyed) continue;
                Send(mb, message);
            }
        }

        public static void RunInvokes()
        {
            foreach (MonoBehaviour mb in World.Behaviours())
            {
                if (mb.m_Invokes == null || mb.m_Invokes.Count == 0 || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) continue;
                foreach (MonoBehaviour.Invocation inv in mb.m_Invokes.ToArray())
                {
                    if (inv.due > Time.time) continue;
                    if (inv.repeat > 0f) inv.due += inv.repeat; else mb.m_Invokes.Remove(inv);
                    if (!Send(mb, inv.method)) Debug.LogError($"Trying to Invoke method: {mb.GetType().Name}.{inv.method} couldn't be called.");
                }
            }
        }
    }
}
