// Stand-in for the Unity engine: Instantiate's copy of an object, a GameObject with its hierarchy and components, copying
// the serialized fields (public or [SerializeField], not [NonSerialized]) and pointing references inside the copied
// hierarchy at their copies, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly s_Engine = typeof(Object).Assembly;

        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                if (original is ScriptableObject so)
                {
                    var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                    CopyFields(so, copy, new Dictionary<object, object>());
                    copy.name = so.name + "(Clone)";
                    Lifecycle.ScriptableCreated(copy);
                    return copy;
                }
                Object c = original.CloneShallow();
                DetachCollections(c);
                c.name = original.name + "(Clone)";
                return c;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = Build(go, map);
            foreach (KeyValuePair<object, object> kv in map)
            {
                if (kv.Key is Component src && !(src is Transform)) CopyFields(src, kv.Value, map);
            }
            root.name = go.name + "(Clone)";
            root.m_ActiveSelf = false;
            Transform rt = root.transform;
            if (parent != null) rt.SetParent(parent, worldSpace);
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            // the copy was built inactive so that nothing ran before its fields were set
            root.m_ActiveSelf = go.m_ActiveSelf;
            Lifecycle.RefreshActive(root);
            if (original is GameObject) return root;
            return (Object)map[original];
        }

        private static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform);
            dst.m_LifeActive = false;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isStatic = src.isStatic;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.CopyLocal(src.transform);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Lifecycle.Construct(c.GetType(), dst);
                copy.hideFlags = c.hideFlags;
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                dst.m_Components.Add(copy);
                if (copy is MonoBehaviour mb) World.Track(mb);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cc = Build(child.gameObject, map);
                World.Unroot(cc);
                cc.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(cc.transform);
            }
            return dst;
        }

        private static bool IsCoreType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !IsCoreType(t) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == s_Engine;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!engine && !IsSerialized(f)) continue;
                    if (!engine && !IsSerializableType(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested collections such as List<List<int>> or int[][] pass this check and are
            // copied, whereas Unity's serializer skips them.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.Assembly == s_Engine) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            return !t.IsAbstract && !t.IsInterface && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null value stays null in the copy; Unity's serializer instead gives a null field
            // of a plain [Serializable] class a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
            if (v is Array a)
            {
                if (a.Rank != 1) return v;
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var r = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object e in src) r.Add(CopyValue(e, map, depth + 1));
                return r;
            }
            if (t.IsValueType && t.Assembly == s_Engine) return v;
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return v;
            // Each occurrence gets its own copy, so two fields that held one object end up with
            // two separate objects; Unity keeps such sharing within an object for
            // [SerializeReference] fields.
            object copy = t.IsValueType ? v : CreateEmpty(t);
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
            {
                foreach (FieldInfo f in bt.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || !IsSerialized(f) || !IsSerializableType(f.FieldType)) continue;
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                }
            }
            return copy;
        }

        // an engine holder's copy gets its own arrays, lists, sets and dictionaries
        private static void DetachCollections(object o)
        {
            for (Type t = o.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t.Assembly != s_Engine) continue;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    object v = f.GetValue(o);
                    if (v is Array a) f.SetValue(o, a.Clone());
                    else if (v is IEnumerable e && !(v is string) && v.GetType().IsGenericType && v.GetType().GetConstructor(Type.EmptyTypes) != null)
                    {
                        object copy = Activator.CreateInstance(v.GetType());
                        if (copy is IDictionary d) foreach (DictionaryEntry kv in (IDictionary)v) d[kv.Key] = kv.Value;
                        else
                        {
                            MethodInfo add = v.GetType().GetMethod("Add", v.GetType().GetGenericArguments());
                            if (add == null) continue;
                            foreach (object item in e) add.Invoke(copy, new[] { item });
                        }
                        f.SetValue(o, copy);
                    }
                }
            }
        }

        private static object CreateEmpty(Type t)
        {
            ConstructorInfo c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
