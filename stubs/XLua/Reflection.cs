// Stands in for XLua's core: reaching C# types that have no generated wrap by reflection, as XLua does:
// static members and constructors on class tables, fields, properties, methods, events and indexers on
// objects, overloads chosen by the Lua arguments, operators as metamethods, and the value conversions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using KeraLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    /// <summary>
    /// Reaches C# members from Lua by reflection. TypeMembers looks up a type's public members by
    /// name and caches them. MethodGroup and EventBinding turn methods, constructors and events
    /// into Lua callbacks. Reflection wires these into the __index, __newindex, __call, __len and
    /// operator metamethods of objects and class tables. Lua values reach C# through Match, which
    /// scores how well a value fits a parameter type, and through Cast, which converts it.
    /// GetCaster hands out a Cast-based caster for every type, so each conversion takes that single
    /// reflection path.
    /// </summary>
    public class ObjectCasters
    {
        readonly ObjectTranslator translator;
        readonly Dictionary<Type, ObjectCast> casters = new Dictionary<Type, ObjectCast>();

        internal ObjectCasters(ObjectTranslator translator)
        {
            this.translator = translator;
        }

        /// <summary>The conversion of a Lua value to type.</summary>
        public ObjectCast GetCaster(Type type)
        {
            if (!casters.TryGetValue(type, out var cast))
            {
                // The target argument is ignored, so a table always becomes a new object. XLua's
                // casters fill target instead when one is given.
                cast = (L, idx, target) => Reflection.Cast(translator, type, L, idx);
                casters.Add(type, cast);
            }
            return cast;
        }
    }

    /// <summary>The public members of one type, looked up by name (members marked BlackList left out).</summary>
    internal sealed class TypeMembers
    {
        const BindingFlags INSTANCE = BindingFlags.Public | BindingFlags.Instance;
        const BindingFlags STATIC = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        static readonly Dictionary<Type, TypeMembers> s_cache = new Dictionary<Type, TypeMembers>();

        readonly Type type;
        readonly Dictionary<string, object> instanceMembers = new Dictionary<string, object>();
        readonly Dictionary<string, object> staticMembers = new Dictionary<string, object>();
        MethodGroup ctor;
        PropertyInfo[] indexers;

        TypeMembers(Type type)
        {
            this.type = type;
        }

        internal static TypeMembers Get(Type type)
        {
            lock (s_cache)
            {
                if (!s_cache.TryGetValue(type, out var m))
                {
                    m = new TypeMembers(type);
                    s_cache.Add(type, m);
                }
                return m;
            }
        }

        static bool allowed(MemberInfo m)
        {
            return !m.IsDefined(typeof(BlackListAttribute), false);
        }

        object find(string name, bool isStatic)
        {
            var map = isStatic ? staticMembers : instanceMembers;
            lock (map)
            {
                if (map.TryGetValue(name, out var found))
                    return found;
                found = lookup(name, isStatic);
                map.Add(name, found);
                return found;
            }
        }

        object lookup(string name, bool isStatic)
        {
            var members = type.GetMember(name, isStatic ? STATIC : INSTANCE);
            if (type.IsInterface && !isStatic && members.Length == 0)
            {
                foreach (var i in type.GetInterfaces())
                {
                    members = i.GetMember(name, INSTANCE);
                    if (members.Length > 0)
                        break;
                }
            }
            var methods = new List<MethodBase>();
            foreach (var m in members)
            {
                if (!allowed(m))
                    continue;
                switch (m)
                {
                    case MethodInfo mi:
                        if (!mi.ContainsGenericParameters)
                            methods.Add(mi);
                        break;
                    case FieldInfo fi:
                        return fi;
                    case PropertyInfo pi:
                        if (pi.GetIndexParameters().Length == 0)
                            return pi;
                        break;
                    case EventInfo ei:
                        return new EventBinding(ei);
                    case Type nested:
                        if (isStatic)
                            return nested;
                        break;
                }
            }
            if (methods.Count > 0)
                return new MethodGroup(type, name, methods.ToArray(), isStatic ? MethodGroup.STATIC : MethodGroup.INSTANCE);
            return null;
        }

        internal object Instance(string name) => find(name, false);

        internal object Static(string name) => find(name, true);

        internal MethodGroup Ctor
        {
            get
            {
                lock (this)
                {
                    if (ctor == null)
                    {
                        var ctors = new List<MethodBase>();
                        foreach (var c in type.GetConstructors())
                            if (allowed(c))
                                ctors.Add(c);
                        ctor = new MethodGroup(type, ".ctor", ctors.ToArray(), MethodGroup.CTOR);
                    }
                    return ctor;
                }
            }
        }

        internal PropertyInfo[] Indexers
        {
            get
            {
                lock (this)
                {
                    if (indexers == null)
                    {
                        var list = new List<PropertyInfo>();
                        foreach (var p in type.GetProperties(INSTANCE))
                            if (p.GetIndexParameters().Length == 1 && allowed(p))
                                list.Add(p);
                        indexers = list.ToArray();
                    }
                    return indexers;
                }
            }
        }
    }

    /// <summary>Overloads of one method name (or the constructors of a type), called from Lua.</summary>
    internal sealed class MethodGroup
    {
        internal const int INSTANCE = 0, STATIC = 1, CTOR = 2;

        readonly Type type;
        readonly string name;
        readonly MethodBase[] methods;
        readonly ParameterInfo[][] parameters;
        readonly int kind;
        internal readonly LuaDLL.lua_CSFunction fn;

        internal MethodGroup(Type type, string name, MethodBase[] methods, int kind)
        {
            this.type = type;
            this.name = name;
            this.methods = methods;
            this.kind = kind;
            parameters = Array.ConvertAll(methods, m => m.GetParameters());
            fn = Call;
        }

        static bool is_params(ParameterInfo p) => p.IsDefined(typeof(ParamArrayAttribute), false);

        // Score of the overload against the Lua arguments from start to top; 0 when it does not apply.
        static int score(ObjectTranslator translator, ParameterInfo[] ps, IntPtr L, int start, int top)
        {
            int total = 1;
            int arg = start;
            for (int i = 0; i < ps.Length; i++)
            {
                var p = ps[i];
                if (p.IsOut && p.ParameterType.IsByRef)
                    continue;
                if (i == ps.Length - 1 && is_params(p))
                {
                    Type et = p.ParameterType.GetElementType();
                    for (; arg <= top; arg++)
                    {
                        int s = Reflection.Match(translator, et, L, arg);
                        if (s == 0)
                            return 0;
                        total += s;
                    }
                    return total;
                }
                if (arg > top)
                {
                    if (!p.IsOptional)
                        return 0;
                    continue;
                }
                int m = Reflection.Match(translator, p.ParameterType, L, arg);
                if (m == 0)
                    return 0;
                total += m;
                arg++;
            }
            return arg > top ? total : 0;
        }

        int Call(IntPtr L)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            var l = LuaAPI.S(L);
            int top = l.GetTop();
            int start = kind == STATIC ? 1 : 2;
            object target = null;
            if (kind == INSTANCE)
            {
                target = translator.SafeGetCSObj(L, 1);
                if (target == null)
                    return LuaAPI.luaL_error(L, "invalid self for " + type.Name + "." + name + ", call it with ':'");
            }

            // Every overload is scored and the highest score wins, with the first one kept on a
            // tie. XLua instead calls the first overload whose parameters check against the
            // arguments.
            int best = -1, bestScore = 0;
            for (int i = 0; i < methods.Length; i++)
            {
                int s = score(translator, parameters[i], L, start, top);
                if (s > bestScore)
                {
                    best = i;
                    bestScore = s;
                }
            }
            if (best < 0)
            {
                if (kind == CTOR && methods.Length == 0 && type.IsValueType && top < start)
                {
                    translator.PushAny(L, Activator.CreateInstance(type));
                    return 1;
                }
                return LuaAPI.luaL_error(L, "invalid arguments to " + type.FullName + "." + name);
            }

            var ps = parameters[best];
            var args = new object[ps.Length];
            int arg = start;
            for (int i = 0; i < ps.Length; i++)
            {
                var p = ps[i];
                Type pt = p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType;
                if (p.IsOut && p.ParameterType.IsByRef)
                    continue;
                if (i == ps.Length - 1 && is_params(p))
                {
                    Type et = pt.GetElementType();
                    var rest = Array.CreateInstance(et, Math.Max(0, top - arg + 1));
                    for (int j = 0; arg <= top; arg++, j++)
                        rest.SetValue(translator.GetObject(L, arg, et), j);
                    args[i] = rest;
                    break;
                }
                if (arg > top)
                {
                    args[i] = p.HasDefaultValue ? p.DefaultValue : Type.Missing;
                    continue;
                }
                args[i] = translator.GetObject(L, arg, pt);
                arg++;
            }

            object ret;
            try
            {
                if (kind == CTOR)
                    ret = ((ConstructorInfo)methods[best]).Invoke(args);
                else
                    ret = methods[best].Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // The inner exception is rethrown out of the Lua callback here, and the property
                // and indexer accessors below do the same. XLua catches such an exception and
                // raises it as a Lua error.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }

            int n = 0;
            if (kind == CTOR)
            {
                translator.PushAny(L, ret);
                n++;
            }
            else
            {
                if (kind == INSTANCE && type.IsValueType)
                    translator.Update(L, 1, target);
                if (((MethodInfo)methods[best]).ReturnType != typeof(void))
                {
                    translator.PushAny(L, ret);
                    n++;
                }
            }
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].ParameterType.IsByRef)
                {
                    translator.PushAny(L, args[i]);
                    n++;
                }
            }
            return n;
        }
    }

    /// <summary>An event reached from Lua as obj:Event('+', fn) or obj:Event('-', fn).</summary>
    internal sealed class EventBinding
    {
        readonly EventInfo info;
        internal readonly LuaDLL.lua_CSFunction fn;

        internal EventBinding(EventInfo info)
        {
            this.info = info;
            fn = Call;
        }

        int Call(IntPtr L)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            bool isStatic = info.AddMethod.IsStatic;
            int start = isStatic ? 1 : 2;
            object target = isStatic ? null : translator.SafeGetCSObj(L, 1);
            string op = LuaAPI.lua_tostring(L, start);
            var handler = (Delegate)translator.GetObject(L, start + 1, info.EventHandlerType);
            if (op == "+")
                info.AddEventHandler(target, handler);
            else if (op == "-")
                info.RemoveEventHandler(target, handler);
            else
                return LuaAPI.luaL_error(L, "invalid operation '" + op + "' on event " + info.Name + ", use '+' or '-'");
            return 0;
        }
    }

    internal static class Reflection
    {
        static readonly string[][] s_operators =
        {
            new[] { "__add", "op_Addition" },
            new[] { "__sub", "op_Subtraction" },
            new[] { "__mul", "op_Multiply" },
            new[] { "__div", "op_Division" },
            new[] { "__mod", "op_Modulus" },
            new[] { "__unm", "op_UnaryNegation" },
            new[] { "__lt", "op_LessThan" },
            new[] { "__le", "op_LessThanOrEqual" },
        };

        static readonly Dictionary<string, LuaDLL.lua_CSFunction> s_operatorFns = new Dictionary<string, LuaDLL.lua_CSFunction>();

        internal static bool HasConstructor(Type type)
        {
            return !type.IsAbstract && !type.IsInterface && (type.IsValueType || type.GetConstructors().Length > 0);
        }

        // __call of a class table: new Type(args), the class table being the first argument.
        internal static int ClsCall(IntPtr L)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            var l = LuaAPI.S(L);
            l.GetField(1, "UnderlyingSystemType");
            var type = translator.SafeGetCSObj(L, -1) as Type;
            l.Pop(1);
            if (type == null)
                return LuaAPI.luaL_error(L, "invalid class table");
            return TypeMembers.Get(type).Ctor.fn(L);
        }

        // Installs, on the metatable at meta, the metamethods of type that are not set yet.
        internal static void AddMetamethods(IntPtr L, int meta, Type type)
        {
            var l = LuaAPI.S(L);
            set_meta(l, meta, "__tostring", ObjToString);
            set_meta(l, meta, "__eq", ObjEq);
            if (typeof(Delegate).IsAssignableFrom(type) && type != typeof(Delegate) && type != typeof(MulticastDelegate))
            {
                var invoke = TypeMembers.Get(type).Instance("Invoke") as MethodGroup;
                if (invoke != null)
                    set_meta(l, meta, "__call", invoke.fn);
            }
            if (type.IsArray || typeof(ICollection).IsAssignableFrom(type))
                set_meta(l, meta, "__len", ObjLen);
            foreach (var op in s_operators)
            {
                if (type.GetMember(op[1], BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).Length == 0)
                    continue;
                set_meta(l, meta, op[0], Operator(op[1]));
            }
        }

        static void set_meta(KeraLua.Lua l, int meta, string name, LuaDLL.lua_CSFunction f)
        {
            l.PushString(name);
            l.RawGet(meta);
            bool exists = l.Type(-1) != LuaType.Nil;
            l.Pop(1);
            if (exists)
                return;
            CSFunctions.Push(l.Handle, f);
            l.SetField(meta, name);
        }

        static int ObjToString(IntPtr L)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            object o = translator.SafeGetCSObj(L, 1);
            // Only o.ToString() is pushed, or "null" when no object is found. XLua appends ": "
            // and the hash code, and pushes "<invalid c# object>" when there is no object.
            LuaAPI.lua_pushstring(L, o == null ? "null" : o.ToString());
            return 1;
        }

        static int ObjEq(IntPtr L)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            object a = translator.SafeGetCSObj(L, 1);
            object b = translator.SafeGetCSObj(L, 2);
            bool eq;
            if (a == null || b == null)
                eq = a == b;
            else if (a.GetType().IsValueType)
                eq = a.Equals(b);
            else
            {
                var op = a.GetType().GetMethod("op_Equality", BindingFlags.Public | BindingFlags.Static, null, new[] { a.GetType(), b.GetType() }, null);
                eq = op != null ? (bool)op.Invoke(null, new[] { a, b }) : ReferenceEquals(a, b);
            }
            LuaAPI.lua_pushboolean(L, eq);
            return 1;
        }

        static int ObjLen(IntPtr L)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            object o = translator.SafeGetCSObj(L, 1);
            LuaAPI.xlua_pushinteger(L, o is ICollection c ? c.Count : 0);
            return 1;
        }

        static LuaDLL.lua_CSFunction Operator(string opName)
        {
            lock (s_operatorFns)
            {
                if (!s_operatorFns.TryGetValue(opName, out var f))
                {
                    f = L => call_operator(L, opName);
                    s_operatorFns.Add(opName, f);
                }
                return f;
            }
        }

        // An operator metamethod: the op_ methods of both operands' types compete on the arguments.
        static int call_operator(IntPtr L, string opName)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            var candidates = new List<MethodBase>();
            var l = LuaAPI.S(L);
            int top = l.GetTop();
            for (int i = 1; i <= Math.Min(top, 2); i++)
            {
                Type t = l.Type(i) == LuaType.UserData ? translator.UdType(L, i) : null;
                if (t == null)
                    continue;
                foreach (var m in t.GetMember(opName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                    if (m is MethodInfo mi && !candidates.Contains(mi))
                        candidates.Add(mi);
            }
            if (opName == "op_UnaryNegation")
                l.SetTop(1);
            var group = new MethodGroup(typeof(object), opName, candidates.ToArray(), MethodGroup.STATIC);
            return group.fn(L);
        }

        // ---------------------------------------------------------------- member access

        static int push_member(ObjectTranslator translator, IntPtr L, object member, object target)
        {
            switch (member)
            {
                case MethodGroup g:
                    CSFunctions.Push(L, g.fn);
                    LuaAPI.lua_pushboolean(L, true);
                    return 2;
                case EventBinding e:
                    CSFunctions.Push(L, e.fn);
                    LuaAPI.lua_pushboolean(L, true);
                    return 2;
                case FieldInfo f:
                    translator.PushAny(L, f.GetValue(target));
                    if (f.IsLiteral || (f.IsStatic && f.IsInitOnly))
                    {
                        LuaAPI.lua_pushboolean(L, true);
                        return 2;
                    }
                    return 1;
                case PropertyInfo p:
                    if (p.GetGetMethod() == null)
                        return LuaAPI.luaL_error(L, "property " + p.Name + " cannot be read");
                    object v;
                    try
                    {
                        v = p.GetValue(target);
                    }
                    catch (TargetInvocationException e) when (e.InnerException != null)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        throw;
                    }
                    translator.PushAny(L, v);
                    return 1;
                case Type nested:
                    translator.PushClass(L, nested);
                    LuaAPI.lua_pushboolean(L, true);
                    return 2;
            }
            LuaAPI.S(L).PushNil();
            return 1;
        }

        static bool set_member(ObjectTranslator translator, IntPtr L, object member, object target, int valueIdx)
        {
            switch (member)
            {
                case FieldInfo f:
                    f.SetValue(target, translator.GetObject(L, valueIdx, f.FieldType));
                    return true;
                case PropertyInfo p when p.GetSetMethod() != null:
                    try
                    {
                        p.SetValue(target, translator.GetObject(L, valueIdx, p.PropertyType));
                    }
                    catch (TargetInvocationException e) when (e.InnerException != null)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return true;
            }
            return false;
        }

        static PropertyInfo indexer(ObjectTranslator translator, Type type, IntPtr L, int keyIdx)
        {
            PropertyInfo best = null;
            int bestScore = 0;
            foreach (var p in TypeMembers.Get(type).Indexers)
            {
                int s = Match(translator, p.GetIndexParameters()[0].ParameterType, L, keyIdx);
                if (s > bestScore)
                {
                    best = p;
                    bestScore = s;
                }
            }
            return best;
        }

        // __index fallback of objects: (obj, key) -> value [, true when the value can be kept in the method table].
        internal static int ObjIndex(ObjectTranslator translator, IntPtr L)
        {
            var l = LuaAPI.S(L);
            object target = translator.SafeGetCSObj(L, 1);
            if (target == null)
                return LuaAPI.luaL_error(L, "attempt to index a released C# object");
            Type type = target.GetType();
            if (l.Type(2) == LuaType.String)
            {
                object member = TypeMembers.Get(type).Instance(l.ToString(2, false));
                if (member != null)
                    return push_member(translator, L, member, target);
            }
            if (target is Array array && l.Type(2) == LuaType.Number)
            {
                int index = (int)LuaAPI.lua_toint64(L, 2);
                var typed = StaticLuaCallbacks.tryArrayGet;
                if (typed == null || !typed(type, L, translator, array, index))
                    translator.PushAny(L, array.GetValue(index));
                return 1;
            }
            var ix = indexer(translator, type, L, 2);
            if (ix != null && ix.GetGetMethod() != null)
            {
                object key = translator.GetObject(L, 2, ix.GetIndexParameters()[0].ParameterType);
                if (target is IDictionary dict && !dict.Contains(key))
                {
                    l.PushNil();
                    return 1;
                }
                object v;
                try
                {
                    v = ix.GetValue(target, new[] { key });
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
                translator.PushAny(L, v);
                return 1;
            }
            l.PushNil();
            return 1;
        }

        // __newindex fallback of objects: (obj, key, value).
        internal static int ObjNewIndex(ObjectTranslator translator, IntPtr L)
        {
            var l = LuaAPI.S(L);
            object target = translator.SafeGetCSObj(L, 1);
            if (target == null)
                return LuaAPI.luaL_error(L, "attempt to index a released C# object");
            Type type = target.GetType();
            bool done = false;
            if (l.Type(2) == LuaType.String)
                done = set_member(translator, L, TypeMembers.Get(type).Instance(l.ToString(2, false)), target, 3);
            if (!done && target is Array array && l.Type(2) == LuaType.Number)
            {
                int index = (int)LuaAPI.lua_toint64(L, 2);
                var typed = StaticLuaCallbacks.tryArraySet;
                if (typed == null || !typed(type, L, translator, array, index, 3))
                    array.SetValue(translator.GetObject(L, 3, type.GetElementType()), index);
                done = true;
            }
            if (!done)
            {
                var ix = indexer(translator, type, L, 2);
                if (ix != null && ix.GetSetMethod() != null)
                {
                    object key = translator.GetObject(L, 2, ix.GetIndexParameters()[0].ParameterType);
                    ix.SetValue(target, translator.GetObject(L, 3, ix.PropertyType), new[] { key });
                    done = true;
                }
            }
            if (!done)
                return LuaAPI.luaL_error(L, "no field " + LuaAPI.lua_tostring(L, 2) + " to set in " + type.FullName);
            if (type.IsValueType)
                translator.Update(L, 1, target);
            return 0;
        }

        // __index fallback of class tables: (Type, key) -> value [, true when the class table may keep it].
        internal static int ClsIndex(ObjectTranslator translator, IntPtr L)
        {
            var type = translator.SafeGetCSObj(L, 1) as Type;
            if (type == null || LuaAPI.lua_type(L, 2) != LuaTypes.LUA_TSTRING)
            {
                LuaAPI.S(L).PushNil();
                return 1;
            }
            object member = TypeMembers.Get(type).Static(LuaAPI.lua_tostring(L, 2));
            return push_member(translator, L, member, null);
        }

        // __newindex fallback of class tables: (Type, key, value).
        internal static int ClsNewIndex(ObjectTranslator translator, IntPtr L)
        {
            var type = translator.SafeGetCSObj(L, 1) as Type;
            string key = LuaAPI.lua_tostring(L, 2);
            if (type == null || key == null || !set_member(translator, L, TypeMembers.Get(type).Static(key), null, 3))
                return LuaAPI.luaL_error(L, "no static field " + key + " to set in " + type?.FullName);
            return 0;
        }

        // ---------------------------------------------------------------- conversions

        static bool is_integral(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Char:
                    return !t.IsEnum;
            }
            return false;
        }

        static bool is_numeric(Type t)
        {
            if (is_integral(t))
                return true;
            var c = Type.GetTypeCode(t);
            return c == TypeCode.Single || c == TypeCode.Double || c == TypeCode.Decimal;
        }

        static Type collection_element(Type t, out bool isDict, out Type keyType)
        {
            isDict = false;
            keyType = null;
            if (!t.IsGenericType)
                return null;
            var def = t.GetGenericTypeDefinition();
            var args = t.GetGenericArguments();
            if (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(ICollection<>) || def == typeof(IEnumerable<>)
                || def == typeof(IReadOnlyList<>) || def == typeof(IReadOnlyCollection<>))
                return args[0];
            if (def == typeof(Dictionary<,>) || def == typeof(IDictionary<,>) || def == typeof(IReadOnlyDictionary<,>))
            {
                isDict = true;
                keyType = args[0];
                return args[1];
            }
            return null;
        }

        static bool is_delegate(Type t) => typeof(Delegate).IsAssignableFrom(t) && t != typeof(Delegate) && t != typeof(MulticastDelegate);

        /// <summary>How well the Lua value at idx fits type t: 0 not at all, 3 exactly.</summary>
        internal static int Match(ObjectTranslator translator, Type t, IntPtr L, int idx)
        {
            var l = LuaAPI.S(L);
            LuaType lt = l.Type(idx);
            if (t.IsByRef)
                t = t.GetElementType();
            if (lt == LuaType.None)
                return 0;
            if (t == typeof(object))
                return 1;
            Type under = Nullable.GetUnderlyingType(t);
            if (under != null)
            {
                if (lt == LuaType.Nil)
                    return 2;
                t = under;
            }
            switch (lt)
            {
                case LuaType.Nil:
                    return t.IsValueType ? 0 : 2;
                case LuaType.Boolean:
                    return t == typeof(bool) ? 3 : 0;
                case LuaType.Number:
                    if (is_numeric(t))
                        return l.IsInteger(idx) == is_integral(t) ? 3 : 2;
                    if (t.IsEnum)
                        return 2;
                    return 0;
                case LuaType.String:
                    if (t == typeof(string))
                        return 3;
                    if (t == typeof(byte[]))
                        return 2;
                    return t.IsEnum ? 1 : 0;
                case LuaType.Table:
                    if (t == typeof(LuaTable))
                        return 3;
                    if (t == typeof(LuaBase))
                        return 2;
                    if (t.IsArray || collection_element(t, out _, out _) != null)
                        return 2;
                    if (translator.boxedGetters.ContainsKey(t))
                        return 2;
                    if (t.IsInterface)
                        return 2;
                    if (is_delegate(t) || t == typeof(string) || t.IsPrimitive || t.IsEnum)
                        return 0;
                    if (t.IsValueType || (t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
                        return 1;
                    return 0;
                case LuaType.Function:
                    if (t == typeof(LuaFunction))
                        return 3;
                    if (is_delegate(t))
                        return 3;
                    return t == typeof(LuaBase) ? 2 : 0;
                case LuaType.UserData:
                    Type ut = translator.UdType(L, idx);
                    if (ut == null)
                        return 0;
                    if (ut == t)
                        return 3;
                    return t.IsAssignableFrom(ut) ? 2 : 0;
                case LuaType.LightUserData:
                    return t == typeof(IntPtr) ? 3 : 0;
            }
            return 0;
        }

        static object number(KeraLua.Lua l, int idx, Type t)
        {
            if (l.IsInteger(idx))
            {
                long v = l.ToInteger(idx);
                switch (Type.GetTypeCode(t))
                {
                    case TypeCode.SByte: return (sbyte)v;
                    case TypeCode.Byte: return (byte)v;
                    case TypeCode.Int16: return (short)v;
                    case TypeCode.UInt16: return (ushort)v;
                    case TypeCode.Int32: return (int)v;
                    case TypeCode.UInt32: return (uint)v;
                    case TypeCode.Int64: return v;
                    case TypeCode.UInt64: return (ulong)v;
                    case TypeCode.Char: return (char)v;
                    case TypeCode.Single: return (float)v;
                    case TypeCode.Double: return (double)v;
                    case TypeCode.Decimal: return (decimal)v;
                }
            }
            else
            {
                double d = l.ToNumber(idx);
                switch (Type.GetTypeCode(t))
                {
                    case TypeCode.SByte: return (sbyte)d;
                    case TypeCode.Byte: return (byte)d;
                    case TypeCode.Int16: return (short)d;
                    case TypeCode.UInt16: return (ushort)d;
                    case TypeCode.Int32: return (int)d;
                    case TypeCode.UInt32: return (uint)d;
                    case TypeCode.Int64: return (long)d;
                    case TypeCode.UInt64: return (ulong)d;
                    case TypeCode.Char: return (char)d;
                    case TypeCode.Single: return (float)d;
                    case TypeCode.Double: return d;
                    case TypeCode.Decimal: return (decimal)d;
                }
            }
            return null;
        }

        /// <summary>The Lua value at idx as its natural C# value.</summary>
        static object any(ObjectTranslator translator, KeraLua.Lua l, IntPtr L, int idx)
        {
            switch (l.Type(idx))
            {
                case LuaType.Boolean: return l.ToBoolean(idx);
                case LuaType.Number: return l.IsInteger(idx) ? (object)l.ToInteger(idx) : l.ToNumber(idx);
                case LuaType.String: return l.ToString(idx, false);
                case LuaType.Table: return new LuaTable(ref_of(l, idx), translator.luaEnv);
                case LuaType.Function: return new LuaFunction(ref_of(l, idx), translator.luaEnv);
                case LuaType.UserData: return translator.SafeGetCSObj(L, idx);
                case LuaType.LightUserData: return l.ToUserData(idx);
            }
            return null;
        }

        static int ref_of(KeraLua.Lua l, int idx)
        {
            l.PushCopy(idx);
            return l.Ref(LuaRegistry.Index);
        }

        /// <summary>The Lua value at idx converted to type t (null or default when it does not convert).</summary>
        internal static object Cast(ObjectTranslator translator, Type t, IntPtr L, int idx)
        {
            var l = LuaAPI.S(L);
            idx = l.AbsIndex(idx);
            LuaType lt = l.Type(idx);
            if (t.IsByRef)
                t = t.GetElementType();
            if ((lt == LuaType.UserData || lt == LuaType.Table) && translator.boxedGetters.TryGetValue(t, out var getter)
                && (lt == LuaType.Table || translator.UdType(L, idx) == t))
                return getter(L, idx);
            if (t == typeof(object))
                return any(translator, l, L, idx);
            if (lt == LuaType.Nil || lt == LuaType.None)
                return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            t = Nullable.GetUnderlyingType(t) ?? t;

            if (lt == LuaType.UserData)
            {
                object o = translator.SafeGetCSObj(L, idx);
                if (o == null || t.IsInstanceOfType(o))
                    return o;
                if (o is IConvertible && (is_numeric(t) || t.IsEnum))
                    return t.IsEnum ? Enum.ToObject(t, o) : Convert.ChangeType(o, t);
                return null;
            }
            if (t.IsEnum)
            {
                if (lt == LuaType.Number)
                    return Enum.ToObject(t, LuaAPI.lua_toint64(L, idx));
                if (lt == LuaType.String)
                    return Enum.Parse(t, l.ToString(idx, false));
                return Activator.CreateInstance(t);
            }
            if (is_numeric(t))
                return lt == LuaType.Number ? number(l, idx, t) : Activator.CreateInstance(t);
            if (t == typeof(bool))
                return l.ToBoolean(idx);
            if (t == typeof(string))
                return lt == LuaType.String || lt == LuaType.Number ? l.ToString(idx, false) : null;
            if (t == typeof(byte[]))
                return lt == LuaType.String ? l.ToBuffer(idx, false) : null;
            if (t == typeof(IntPtr))
                return lt == LuaType.LightUserData ? l.ToUserData(idx) : IntPtr.Zero;
            if (t == typeof(LuaTable))
                return lt == LuaType.Table ? new LuaTable(ref_of(l, idx), translator.luaEnv) : null;
            if (t == typeof(LuaFunction))
                return lt == LuaType.Function ? new LuaFunction(ref_of(l, idx), translator.luaEnv) : null;
            if (t == typeof(LuaBase))
                return lt == LuaType.Table || lt == LuaType.Function ? any(translator, l, L, idx) : null;
            if (is_delegate(t))
                return lt == LuaType.Function ? translator.CreateDelegate(t, L, idx) : null;
            if (lt != LuaType.Table)
                return t.IsInstanceOfType(any(translator, l, L, idx)) ? any(translator, l, L, idx) : null;
            return from_table(translator, l, L, idx, t);
        }

        static object from_table(ObjectTranslator translator, KeraLua.Lua l, IntPtr L, int idx, Type t)
        {
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                int len = (int)l.RawLen(idx);
                var array = Array.CreateInstance(et, len);
                for (int i = 1; i <= len; i++)
                {
                    l.RawGetInteger(idx, i);
                    array.SetValue(translator.GetObject(L, -1, et), i - 1);
                    l.Pop(1);
                }
                return array;
            }
            Type element = collection_element(t, out bool isDict, out Type keyType);
            if (element != null && !isDict && t.IsAssignableFrom(typeof(List<>).MakeGenericType(element)))
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                int len = (int)l.RawLen(idx);
                for (int i = 1; i <= len; i++)
                {
                    l.RawGetInteger(idx, i);
                    list.Add(translator.GetObject(L, -1, element));
                    l.Pop(1);
                }
                return list;
            }
            if (element != null && isDict)
            {
                var dict = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(keyType, element));
                l.PushNil();
                while (l.Next(idx))
                {
                    if (Match(translator, keyType, L, -2) > 0 && Match(translator, element, L, -1) > 0)
                        dict[translator.GetObject(L, -2, keyType)] = translator.GetObject(L, -1, element);
                    l.Pop(1);
                }
                return dict;
            }
            if (t.IsInterface)
                return Bridges.CreateInterfaceBridge(t, ref_of(l, idx), translator.luaEnv);
            if (t.IsValueType || (t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
            {
                object o = Activator.CreateInstance(t);
                var members = TypeMembers.Get(t);
                l.PushNil();
                while (l.Next(idx))
                {
                    if (l.Type(-2) == LuaType.String)
                        set_member(translator, L, members.Instance(l.ToString(-2, false)), o, l.GetTop());
                    l.Pop(1);
                }
                return o;
            }
            return null;
        }
    }

    public partial class ObjectTranslator
    {
        /// <summary>The Lua function at idx as a delegate of type t; one function gives one delegate per type.</summary>
        internal Delegate CreateDelegate(Type t, IntPtr L, int idx)
        {
            var l = LuaAPI.S(L);
            var key = (l.ToPointer(idx), t);
            if (delegateCache.TryGetValue(key, out var weak) && weak.TryGetTarget(out var cached))
                return cached;
            l.PushCopy(idx);
            int reference = l.Ref(LuaRegistry.Index);
            Delegate d = Bridges.CreateDelegate(t, reference, luaEnv);
            if (delegateCache.Count > 256)
            {
                var dead = new List<(IntPtr, Type)>();
                foreach (var pair in delegateCache)
                    if (!pair.Value.TryGetTarget(out _))
                        dead.Add(pair.Key);
                foreach (var k in dead)
                    delegateCache.Remove(k);
            }
            delegateCache[key] = new WeakReference<Delegate>(d);
            return d;
        }
    }
}
