// Stands in for XLua's core: ObjectTranslator, which moves values between C# and Lua. C# objects live in
// an object table and are handed to Lua as userdata (freed by __gc); structs with registered Push/Get/
// Update pairs are copied into userdata by value; types without a generated wrap are reached by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using KeraLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public delegate object ObjectCast(IntPtr L, int idx, object target);

    public delegate void GetFunc<T>(IntPtr L, int idx, out T val);

    public delegate void UpdateFunc<T>(IntPtr L, int idx, T val);

    public partial class ObjectTranslator
    {
        internal const string TYPEID_KEY = "__xtypeid";

        public enum LOGLEVEL
        {
            NO,
            INFO,
            WARN,
            ERROR,
        }

        public readonly LuaEnv luaEnv;
        public List<Assembly> assemblies;
        public ObjectCasters objectCasters;

        internal readonly ObjectPool objects = new ObjectPool();
        readonly Dictionary<object, int> reverseMap = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        readonly int cacheRef;

        readonly Dictionary<Type, int> typeIdMap = new Dictionary<Type, int>();
        readonly Dictionary<int, Type> typeMap = new Dictionary<int, Type>();
        readonly Dictionary<Type, Action<IntPtr>> delayWrap = new Dictionary<Type, Action<IntPtr>>();
        readonly Dictionary<Type, int> classRefs = new Dictionary<Type, int>();
        readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        readonly Dictionary<Type, Delegate> typedPushers = new Dictionary<Type, Delegate>();
        readonly Dictionary<Type, Delegate> typedGetters = new Dictionary<Type, Delegate>();
        internal readonly Dictionary<Type, Action<IntPtr, object>> boxedPushers = new Dictionary<Type, Action<IntPtr, object>>();
        internal readonly Dictionary<Type, Func<IntPtr, int, object>> boxedGetters = new Dictionary<Type, Func<IntPtr, int, object>>();
        readonly Dictionary<Type, Action<IntPtr, int, object>> boxedUpdaters = new Dictionary<Type, Action<IntPtr, int, object>>();
        internal readonly Dictionary<(IntPtr, Type), WeakReference<Delegate>> delegateCache = new Dictionary<(IntPtr, Type), WeakReference<Delegate>>();

        public ObjectTranslator(LuaEnv luaenv, IntPtr L)
        {
            luaEnv = luaenv;
            assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            objectCasters = new ObjectCasters(this);

            var l = LuaAPI.S(L);
            l.NewTable();
            l.NewTable();
            l.PushString("v");
            l.SetField(-2, "__mode");
            l.SetMetaTable(-2);
            cacheRef = l.Ref(LuaRegistry.Index);
        }

        // ---------------------------------------------------------------- registration

        /// <summary>Registers the generated wrap of type; it runs the first time Lua needs the type.</summary>
        public void DelayWrapLoader(Type type, Action<IntPtr> loader)
        {
            delayWrap[type] = loader;
        }

        public void RegisterPushAndGetAndUpdate<T>(Action<IntPtr, T> push, GetFunc<T> get, UpdateFunc<T> update)
        {
            Type type = typeof(T);
            typedPushers[type] = push;
            boxedPushers[type] = (L, o) => push(L, (T)o);
            typedGetters[type] = get;
            boxedGetters[type] = (L, idx) =>
            {
                get(L, idx, out T v);
                return v;
            };
            boxedUpdaters[type] = (L, idx, o) => update(L, idx, (T)o);
        }

        public void RegisterCaster<T>(GetFunc<T> get)
        {
            Type type = typeof(T);
            typedGetters[type] = get;
            boxedGetters[type] = (L, idx) =>
            {
                get(L, idx, out T v);
                return v;
            };
        }

        bool run_delay_wrap(IntPtr L, Type type)
        {
            if (!delayWrap.TryGetValue(type, out var loader))
                return false;
            delayWrap.Remove(type);
            int top = LuaAPI.lua_gettop(L);
            loader(L);
            LuaAPI.lua_settop(L, top);
            return true;
        }

        // ---------------------------------------------------------------- type ids (object metatables)

        /// <summary>
        /// The id of the metatable that userdata of type carry (its registry reference). The generated
        /// wrap of the type fills it when there is one, reflection otherwise.
        /// </summary>
        public int getTypeId(IntPtr L, Type type, out bool is_first, LOGLEVEL log_level = LOGLEVEL.WARN)
        {
            is_first = false;
            if (typeIdMap.TryGetValue(type, out int id))
                return id;
            if (run_delay_wrap(L, type) && typeIdMap.TryGetValue(type, out id))
                return id;
            is_first = true;
            StaticLuaCallbacks.Log(log_level, "xlua: no wrap for " + type.FullName + ", its members are reached by reflection");
            var l = LuaAPI.S(L);
            id = new_meta(l, type);
            l.RawGetInteger(LuaRegistry.Index, id);
            l.NewTable();
            l.NewTable();
            l.NewTable();
            end_meta(L, type);
            return id;
        }

        internal Type typeOfId(int id)
        {
            typeMap.TryGetValue(id, out var t);
            return t;
        }

        // Creates the metatable of type, registered under its id; the stack is unchanged.
        internal int new_meta(KeraLua.Lua l, Type type)
        {
            l.NewTable();
            l.PushCopy(-1);
            int id = l.Ref(LuaRegistry.Index);
            l.PushInteger(id);
            l.SetField(-2, TYPEID_KEY);
            l.PushString(type.FullName ?? type.Name);
            l.SetField(-2, "__name");
            l.Pop(1);
            typeIdMap[type] = id;
            typeMap[id] = type;
            return id;
        }

        // Stack: meta, methods, getters, setters. Installs __index/__newindex/__gc and the reflected
        // metamethods that the wrap did not set, then pops the four tables.
        internal void end_meta(IntPtr L, Type type)
        {
            var l = LuaAPI.S(L);
            int setters = l.GetTop();
            int meta = setters - 3;
            push_helper(l, "obj_meta");
            l.PushCopy(meta);
            l.PushCopy(meta + 1);
            l.PushCopy(meta + 2);
            l.PushCopy(meta + 3);
            l.Call(4, 0);
            Reflection.AddMetamethods(L, meta, type);
            l.SetTop(meta - 1);
        }

        internal void push_helper(KeraLua.Lua l, string name)
        {
            l.RawGetInteger(LuaRegistry.Index, luaEnv.helperRef);
            l.GetField(-1, name);
            l.Remove(-2);
        }

        // ---------------------------------------------------------------- class tables

        internal Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out var t))
                return t;
            foreach (var a in assemblies)
            {
                t = a.GetType(name, false);
                if (t != null)
                    break;
            }
            if (t != null)
                typeCache[name] = t;
            return t;
        }

        /// <summary>Pushes the class table of type (CS.Namespace.Type).</summary>
        internal void PushClass(IntPtr L, Type type)
        {
            if (!classRefs.ContainsKey(type))
            {
                run_delay_wrap(L, type);
                if (!classRefs.ContainsKey(type))
                {
                    var l = LuaAPI.S(L);
                    int top = l.GetTop();
                    begin_class(l, type);
                    if (Reflection.HasConstructor(type))
                    {
                        CSFunctions.Push(L, Reflection.ClsCall);
                        l.SetField(top + 2, "__call");
                    }
                    end_class(L, type);
                }
            }
            LuaAPI.lua_getref(L, classRefs[type]);
        }

        // Pushes a new class table (recorded for type and put under CS at once, so that the registration
        // can already reach it), its metatable, static getters and static setters.
        internal void begin_class(KeraLua.Lua l, Type type)
        {
            if (type.IsNested && !classRefs.ContainsKey(type.DeclaringType))
            {
                PushClass(l.Handle, type.DeclaringType);
                l.Pop(1);
            }
            l.NewTable();
            l.PushCopy(-1);
            classRefs[type] = l.Ref(LuaRegistry.Index);
            if (!type.IsGenericType && type.FullName != null)
            {
                push_helper(l, "set_class");
                l.PushString(type.FullName.Replace('+', '.'));
                l.PushCopy(-3);
                l.Call(2, 0);
            }
            l.NewTable();
            l.NewTable();
            l.NewTable();
        }

        // Stack: class, meta, getters, setters. Sets the metatable up and pops the four tables.
        internal void end_class(IntPtr L, Type type)
        {
            var l = LuaAPI.S(L);
            int setters = l.GetTop();
            int cls = setters - 3;
            push_helper(l, "cls_meta");
            l.PushCopy(cls);
            l.PushCopy(cls + 1);
            l.PushCopy(cls + 2);
            l.PushCopy(cls + 3);
            PushObject(L, type);
            l.Call(5, 0);
            l.SetTop(cls - 1);
        }

        // ---------------------------------------------------------------- push

        public void Push(IntPtr L, object o)
        {
            PushAny(L, o);
        }

        public void PushByType<T>(IntPtr L, T v)
        {
            if (typedPushers.Count > 0 && typeof(T).IsValueType && typedPushers.TryGetValue(typeof(T), out var p))
            {
                ((Action<IntPtr, T>)p)(L, v);
                return;
            }
            PushAny(L, v);
        }

        public void PushAny(IntPtr L, object o)
        {
            var l = LuaAPI.S(L);
            if (o == null)
            {
                l.PushNil();
                return;
            }
            Type type = o.GetType();
            if (boxedPushers.TryGetValue(type, out var pusher))
            {
                pusher(L, o);
                return;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.String: l.PushString((string)o); return;
                case TypeCode.Boolean: l.PushBoolean((bool)o); return;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                    if (type.IsEnum)
                        break;
                    l.PushInteger(Convert.ToInt64(o));
                    return;
                case TypeCode.UInt64:
                    if (type.IsEnum)
                        break;
                    l.PushInteger(unchecked((long)(ulong)o));
                    return;
                case TypeCode.Char: l.PushInteger((char)o); return;
                case TypeCode.Single: l.PushNumber((float)o); return;
                case TypeCode.Double: l.PushNumber((double)o); return;
                // This stub pushes a decimal as a Lua number converted to double, so digits beyond
                // a double's precision are lost; xLua instead pushes decimal as a userdata that
                // keeps its full value.
                case TypeCode.Decimal: l.PushNumber((double)(decimal)o); return;
            }
            // This stub pushes an enum as its integer value, whereas xLua pushes enum values as
            // userdata of the enum type, so Lua code there sees an object rather than a number.
            if (type.IsEnum)
            {
                l.PushInteger(Convert.ToInt64(o));
                return;
            }
            if (o is LuaBase lb && lb.luaEnv == luaEnv)
            {
                lb.push(L);
                return;
            }
            if (o is Delegate d && d.Target is LuaBase target && target.luaEnv == luaEnv)
            {
                target.push(L);
                return;
            }
            if (o is LuaDLL.lua_CSFunction f)
            {
                CSFunctions.Push(L, f);
                return;
            }
            if (o is byte[] bytes)
            {
                l.PushBuffer(bytes);
                return;
            }
            if (o is IntPtr ptr)
            {
                l.PushLightUserData(ptr);
                return;
            }
            PushObject(L, o);
        }

        // A reference type keeps one userdata per object while Lua holds it; a boxed value gets a new one.
        internal void PushObject(IntPtr L, object o)
        {
            var l = LuaAPI.S(L);
            Type type = o.GetType();
            int typeId = getTypeId(L, type, out _, LOGLEVEL.NO);
            bool isValue = type.IsValueType;
            int index;
            if (!isValue && reverseMap.TryGetValue(o, out index))
            {
                if (LuaAPI.xlua_tryget_cachedud(L, index, cacheRef) == 1)
                    return;
            }
            else
            {
                index = objects.Add(o);
                if (!isValue)
                    reverseMap[o] = index;
            }
            IntPtr ud = l.NewIndexedUserData(4, 0);
            Marshal.WriteInt32(ud, index);
            objects.AddRef(index);
            l.RawGetInteger(LuaRegistry.Index, typeId);
            l.SetMetaTable(-2);
            if (!isValue)
            {
                l.RawGetInteger(LuaRegistry.Index, cacheRef);
                l.PushCopy(-2);
                l.RawSetInteger(-2, index);
                l.Pop(1);
            }
        }

        // __gc of object userdata: the object leaves the table once its last userdata is collected.
        internal static int ObjGc(IntPtr L)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            if (translator == null || !translator.is_object_ud(L, 1))
                return 0;
            int index = Marshal.ReadInt32(LuaAPI.lua_touserdata(L, 1));
            if (translator.objects.Release(index, out object o) && o != null && !o.GetType().IsValueType
                && translator.reverseMap.TryGetValue(o, out int cur) && cur == index)
                translator.reverseMap.Remove(o);
            return 0;
        }

        // ---------------------------------------------------------------- fetch

        internal bool is_object_ud(IntPtr L, int idx)
        {
            var l = LuaAPI.S(L);
            if (l.Type(idx) != LuaType.UserData)
                return false;
            var t = l.GetIndexedUserValue(idx, 1);
            l.Pop(1);
            return t == (int)LuaType.None;
        }

        /// <summary>The C# object held by the userdata at idx (a copy for a struct userdata), else null.</summary>
        internal object SafeGetCSObj(IntPtr L, int idx)
        {
            var l = LuaAPI.S(L);
            if (l.Type(idx) != LuaType.UserData)
                return null;
            if (is_object_ud(L, idx))
                return objects.Get(Marshal.ReadInt32(l.ToUserData(idx)));
            Type type = typeOfId(LuaAPI.xlua_gettypeid(L, idx));
            if (type != null && boxedGetters.TryGetValue(type, out var getter))
                return getter(L, l.AbsIndex(idx));
            return null;
        }

        /// <summary>The C# object held by the userdata at index.</summary>
        protected object FastGetCSObj(IntPtr L, int index)
        {
            return SafeGetCSObj(L, index);
        }

        /// <summary>The C# type of the userdata at idx, or null.</summary>
        internal Type UdType(IntPtr L, int idx)
        {
            if (is_object_ud(L, idx))
                return objects.Get(Marshal.ReadInt32(LuaAPI.lua_touserdata(L, idx)))?.GetType();
            return typeOfId(LuaAPI.xlua_gettypeid(L, idx));
        }

        public object GetObject(IntPtr L, int idx, Type type)
        {
            return objectCasters.GetCaster(type)(L, idx, null);
        }

        public void Get<T>(IntPtr L, int idx, out T v)
        {
            if (typedGetters.Count > 0 && typedGetters.TryGetValue(typeof(T), out var g))
            {
                ((GetFunc<T>)g)(L, idx, out v);
                return;
            }
            object o = GetObject(L, idx, typeof(T));
            v = o == null ? default(T) : (T)o;
        }

        public bool Assignable<T>(IntPtr L, int idx)
        {
            return Reflection.Match(this, typeof(T), L, idx) > 0;
        }

        /// <summary>Writes a changed value back into the Lua value at idx it was read from.</summary>
        public void Update(IntPtr L, int idx, object obj)
        {
            if (obj == null)
                return;
            if (boxedUpdaters.TryGetValue(obj.GetType(), out var updater))
            {
                updater(L, idx, obj);
                return;
            }
            if (is_object_ud(L, idx))
                objects.Replace(Marshal.ReadInt32(LuaAPI.lua_touserdata(L, idx)), obj);
        }

        /// <summary>Reads the values above oldTop as C# objects.</summary>
        internal object[] PopValues(IntPtr L, int oldTop)
        {
            int top = LuaAPI.lua_gettop(L);
            var ret = new object[top - oldTop];
            for (int i = oldTop + 1; i <= top; i++)
                ret[i - oldTop - 1] = GetObject(L, i, typeof(object));
            return ret;
        }

        // ---------------------------------------------------------------- Lua-side entry points

        // CS.<name>: the class table of the type called name, or nil.
        internal static int ImportType(IntPtr L)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            Type type = translator.FindType(LuaAPI.lua_tostring(L, 1));
            if (type == null)
            {
                LuaAPI.S(L).PushNil();
                return 1;
            }
            translator.PushClass(L, type);
            return 1;
        }

        internal static int ObjIndex(IntPtr L) => Reflection.ObjIndex(ObjectTranslatorPool.Instance.Find(L), L);

        internal static int ObjNewIndex(IntPtr L) => Reflection.ObjNewIndex(ObjectTranslatorPool.Instance.Find(L), L);

        internal static int ClsIndex(IntPtr L) => Reflection.ClsIndex(ObjectTranslatorPool.Instance.Find(L), L);

        internal static int ClsNewIndex(IntPtr L) => Reflection.ClsNewIndex(ObjectTranslatorPool.Instance.Find(L), L);
    }

    /// <summary>index → object table of the C# objects that Lua userdata stand for.</summary>
    internal class ObjectPool
    {
        struct Slot
        {
            public object obj;
            public int refs;
            public int next;
        }

        const int USED = -2;
        Slot[] slots = new Slot[256];
        int count;
        int freeHead = -1;

        public int Add(object o)
        {
            int i;
            if (freeHead >= 0)
            {
                i = freeHead;
                freeHead = slots[i].next;
            }
            else
            {
                if (count == slots.Length)
                    Array.Resize(ref slots, count * 2);
                i = count++;
            }
            slots[i].obj = o;
            slots[i].refs = 0;
            slots[i].next = USED;
            return i;
        }

        public object Get(int i)
        {
            return (uint)i < (uint)count && slots[i].next == USED ? slots[i].obj : null;
        }

        public void AddRef(int i)
        {
            slots[i].refs++;
        }

        public void Replace(int i, object o)
        {
            if ((uint)i < (uint)count && slots[i].next == USED)
                slots[i].obj = o;
        }

        /// <summary>Drops one userdata of slot i; true (with the object) when that was the last one.</summary>
        public bool Release(int i, out object o)
        {
            o = null;
            if ((uint)i >= (uint)count || slots[i].next != USED)
                return false;
            if (--slots[i].refs > 0)
                return false;
            o = slots[i].obj;
            slots[i].obj = null;
            slots[i].next = freeHead;
            freeHead = i;
            return true;
        }
    }

    public class ObjectTranslatorPool
    {
        public static ObjectTranslatorPool Instance { get; } = new ObjectTranslatorPool();

        /// <summary>The translator class LuaEnv creates; XLuaRegister.Init sets the generated one.</summary>
        internal static Type translatorType = typeof(ObjectTranslator);

        readonly Dictionary<IntPtr, ObjectTranslator> translators = new Dictionary<IntPtr, ObjectTranslator>();
        IntPtr lastPtr;
        ObjectTranslator lastTranslator;

        internal ObjectTranslator Create(LuaEnv env, IntPtr L)
        {
            var t = (ObjectTranslator)Activator.CreateInstance(translatorType, env, L);
            lock (translators)
                translators[L] = t;
            return t;
        }

        /// <summary>The translator of the state L belongs to (L may be one of its coroutines).</summary>
        public ObjectTranslator Find(IntPtr L)
        {
            lock (translators)
            {
                if (L == lastPtr && lastTranslator != null)
                    return lastTranslator;
                if (!translators.TryGetValue(L, out var t))
                {
                    var main = KeraLua.Lua.FromIntPtr(L)?.MainThread;
                    if (main == null || !translators.TryGetValue(main.Handle, out t))
                        return null;
                }
                lastPtr = L;
                lastTranslator = t;
                return t;
            }
        }

        internal void Remove(IntPtr L)
        {
            lock (translators)
            {
                translators.Remove(L);
                lastPtr = IntPtr.Zero;
                lastTranslator = null;
            }
        }
    }
}
