// Stands in for XLua's core: the bridges that let C# hold Lua code as a delegate (a Lua function) or as
// an interface (a Lua table), emitted at run time as XLua does without generated bridge code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using KeraLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace System.Runtime.CompilerServices
{
    // Lets the emitted bridges reach internal types of the assemblies named (the runtime honours it by name).
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal sealed class IgnoresAccessChecksToAttribute : Attribute
    {
        public IgnoresAccessChecksToAttribute(string assemblyName)
        {
            AssemblyName = assemblyName;
        }

        public string AssemblyName { get; }
    }
}

namespace XLua
{
    /// <summary>Base of the emitted delegate bridges: the delegate's target, holding the Lua function.</summary>
    internal class DelegateBridge : LuaFunction
    {
        public DelegateBridge(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }

        public object __Call(int method, object[] args)
        {
            return Bridges.Call(luaEnv, luaReference, null, Bridges.methods[method].ReturnType, args);
        }
    }

    /// <summary>Base of the emitted interface bridges: the interface's members are read from, written to and called on the table.</summary>
    internal class InterfaceBridge : LuaTable
    {
        public InterfaceBridge(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }

        public object __Invoke(int method, object[] args)
        {
            MethodInfo m = Bridges.methods[method];
            string name = m.Name;
            Type ret = m.ReturnType;
            if (m.IsSpecialName && name.StartsWith("get_") && args.Length == 0)
                return Bridges.Field(luaEnv, luaReference, name.Substring(4), ret);
            if (m.IsSpecialName && name.StartsWith("set_") && args.Length == 1)
            {
                Set(name.Substring(4), args[0]);
                return null;
            }
            if (m.IsDefined(typeof(BlackListAttribute), false))
            {
                if (name == "Dispose" && args.Length == 0)
                    Dispose();
                return Bridges.Default(ret);
            }
            return Bridges.Call(luaEnv, luaReference, name, ret, args);
        }
    }

    internal static class Bridges
    {
        internal static readonly List<MethodInfo> methods = new List<MethodInfo>();
        static readonly AssemblyBuilder s_asm = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("XLuaBridges"), AssemblyBuilderAccess.Run);
        static readonly ModuleBuilder s_module = s_asm.DefineDynamicModule("XLuaBridges");
        static readonly HashSet<string> s_access = new HashSet<string>();
        static readonly Dictionary<Type, Type> s_delegateBridges = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, Type> s_interfaceBridges = new Dictionary<Type, Type>();

        internal static object Default(Type t)
        {
            return t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
        }

        /// <summary>table[name] read as t.</summary>
        internal static object Field(LuaEnv env, int tableRef, string name, Type t)
        {
            using var _ = env.luaLock.EnterScope();
            var l = env.state;
            IntPtr L = env.L;
            int oldTop = l.GetTop();
            int errFunc = LuaAPI.load_error_func(L, env.errorFuncRef);
            l.RawGetInteger(LuaRegistry.Index, env.pgetRef);
            l.RawGetInteger(LuaRegistry.Index, tableRef);
            l.PushString(name);
            if (l.PCall(2, 1, errFunc) != LuaStatus.OK)
                env.ThrowExceptionFromError(oldTop);
            try
            {
                return env.translator.GetObject(L, -1, t);
            }
            finally
            {
                l.SetTop(oldTop);
            }
        }

        /// <summary>
        /// Calls the function held at fnRef (name == null) or the method table:name(args) of the table
        /// held at fnRef, and returns the first result read as ret. A missing method does nothing.
        /// </summary>
        internal static object Call(LuaEnv env, int fnRef, string name, Type ret, object[] args)
        {
            using var _ = env.luaLock.EnterScope();
            if (env.disposed)
                throw new InvalidOperationException("the LuaEnv is disposed");
            var l = env.state;
            IntPtr L = env.L;
            int oldTop = l.GetTop();
            int errFunc = LuaAPI.load_error_func(L, env.errorFuncRef);
            int nArgs = args.Length;
            if (name == null)
            {
                l.RawGetInteger(LuaRegistry.Index, fnRef);
            }
            else
            {
                l.RawGetInteger(LuaRegistry.Index, env.pgetRef);
                l.RawGetInteger(LuaRegistry.Index, fnRef);
                l.PushString(name);
                if (l.PCall(2, 1, errFunc) != LuaStatus.OK)
                    env.ThrowExceptionFromError(oldTop);
                if (l.Type(-1) != LuaType.Function)
                {
                    l.SetTop(oldTop);
                    return Default(ret);
                }
                l.RawGetInteger(LuaRegistry.Index, fnRef);
                nArgs++;
            }
            foreach (var a in args)
                env.translator.PushAny(L, a);
            // Only one result is read, and no out or ref argument is written back. Out arguments
            // keep the default that emit_body gave them before the call, and ref ones keep the
            // caller's values. XLua instead fills them from the Lua function's further return
            // values.
            if (l.PCall(nArgs, 1, errFunc) != LuaStatus.OK)
                env.ThrowExceptionFromError(oldTop);
            try
            {
                return ret == typeof(void) ? null : env.translator.GetObject(L, -1, ret);
            }
            finally
            {
                l.SetTop(oldTop);
            }
        }

        static void allow(Type t)
        {
            if (t == null)
                return;
            if (t.HasElementType)
            {
                allow(t.GetElementType());
                return;
            }
            string name = t.Assembly.GetName().Name;
            if (s_access.Add(name))
            {
                var ctor = typeof(IgnoresAccessChecksToAttribute).GetConstructor(new[] { typeof(string) });
                s_asm.SetCustomAttribute(new CustomAttributeBuilder(ctor, new object[] { name }));
            }
            if (t.IsGenericType)
                foreach (var a in t.GetGenericArguments())
                    allow(a);
        }

        // Emits: ret M(args) => (ret)this.<target>(id, new object[] { args }).
        static void emit_body(ILGenerator il, MethodInfo target, int id, ParameterInfo[] ps, Type ret)
        {
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldc_I4, id);
            il.Emit(OpCodes.Ldc_I4, ps.Length);
            il.Emit(OpCodes.Newarr, typeof(object));
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                il.Emit(OpCodes.Dup);
                il.Emit(OpCodes.Ldc_I4, i);
                if (pt.IsByRef)
                {
                    if (ps[i].IsOut)
                    {
                        il.Emit(OpCodes.Ldnull);
                    }
                    else
                    {
                        Type et = pt.GetElementType();
                        il.Emit(OpCodes.Ldarg, i + 1);
                        il.Emit(OpCodes.Ldobj, et);
                        if (et.IsValueType)
                            il.Emit(OpCodes.Box, et);
                    }
                }
                else
                {
                    il.Emit(OpCodes.Ldarg, i + 1);
                    if (pt.IsValueType || pt.IsGenericParameter)
                        il.Emit(OpCodes.Box, pt);
                }
                il.Emit(OpCodes.Stelem_Ref);
            }
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].IsOut && ps[i].ParameterType.IsByRef)
                {
                    Type et = ps[i].ParameterType.GetElementType();
                    il.Emit(OpCodes.Ldarg, i + 1);
                    il.Emit(OpCodes.Initobj, et);
                }
            }
            il.Emit(OpCodes.Call, target);
            if (ret == typeof(void))
                il.Emit(OpCodes.Pop);
            else if (ret.IsValueType)
                il.Emit(OpCodes.Unbox_Any, ret);
            else
                il.Emit(OpCodes.Castclass, ret);
            il.Emit(OpCodes.Ret);
        }

        static int register(MethodInfo m)
        {
            methods.Add(m);
            return methods.Count - 1;
        }

        static ConstructorInfo define_ctor(TypeBuilder tb, Type baseType)
        {
            var baseCtor = baseType.GetConstructor(new[] { typeof(int), typeof(LuaEnv) });
            var cb = tb.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(int), typeof(LuaEnv) });
            var il = cb.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Ldarg_2);
            il.Emit(OpCodes.Call, baseCtor);
            il.Emit(OpCodes.Ret);
            return cb;
        }

        /// <summary>A delegate of type delegateType that calls the Lua function held at reference.</summary>
        internal static Delegate CreateDelegate(Type delegateType, int reference, LuaEnv env)
        {
            Type bridgeType;
            lock (s_delegateBridges)
            {
                if (!s_delegateBridges.TryGetValue(delegateType, out bridgeType))
                {
                    MethodInfo invoke = delegateType.GetMethod("Invoke");
                    var ps = invoke.GetParameters();
                    allow(typeof(DelegateBridge));
                    allow(delegateType);
                    allow(invoke.ReturnType);
                    foreach (var p in ps)
                        allow(p.ParameterType);
                    var tb = s_module.DefineType("XLuaDelegateBridge" + s_delegateBridges.Count + "_" + delegateType.Name,
                        TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Class, typeof(DelegateBridge));
                    define_ctor(tb, typeof(DelegateBridge));
                    var paramTypes = Array.ConvertAll(ps, p => p.ParameterType);
                    var mb = tb.DefineMethod("Invoke", MethodAttributes.Public | MethodAttributes.HideBySig, invoke.ReturnType, paramTypes);
                    emit_body(mb.GetILGenerator(), typeof(DelegateBridge).GetMethod("__Call"), register(invoke), ps, invoke.ReturnType);
                    bridgeType = tb.CreateType();
                    s_delegateBridges.Add(delegateType, bridgeType);
                }
            }
            object bridge = Activator.CreateInstance(bridgeType, reference, env);
            return Delegate.CreateDelegate(delegateType, bridge, bridgeType.GetMethod("Invoke"));
        }

        static IEnumerable<MethodInfo> interface_methods(Type iface)
        {
            foreach (var m in iface.GetMethods())
                yield return m;
            foreach (var i in iface.GetInterfaces())
                foreach (var m in i.GetMethods())
                    yield return m;
        }

        /// <summary>An object implementing the interface iface over the Lua table held at reference.</summary>
        internal static object CreateInterfaceBridge(Type iface, int reference, LuaEnv env)
        {
            Type bridgeType;
            lock (s_interfaceBridges)
            {
                if (!s_interfaceBridges.TryGetValue(iface, out bridgeType))
                {
                    allow(typeof(InterfaceBridge));
                    allow(iface);
                    var tb = s_module.DefineType("XLuaInterfaceBridge" + s_interfaceBridges.Count + "_" + iface.Name,
                        TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Class, typeof(InterfaceBridge), new[] { iface });
                    define_ctor(tb, typeof(InterfaceBridge));
                    var target = typeof(InterfaceBridge).GetMethod("__Invoke");
                    foreach (var m in interface_methods(iface))
                    {
                        if (m.IsStatic || m.IsGenericMethodDefinition)
                            continue;
                        var ps = m.GetParameters();
                        allow(m.ReturnType);
                        foreach (var p in ps)
                            allow(p.ParameterType);
                        var mb = tb.DefineMethod(m.DeclaringType.FullName + "." + m.Name,
                            MethodAttributes.Private | MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.Virtual | MethodAttributes.Final,
                            m.ReturnType, Array.ConvertAll(ps, p => p.ParameterType));
                        emit_body(mb.GetILGenerator(), target, register(m), ps, m.ReturnType);
                        tb.DefineMethodOverride(mb, m);
                    }
                    bridgeType = tb.CreateType();
                    s_interfaceBridges.Add(iface, bridgeType);
                }
            }
            return Activator.CreateInstance(bridgeType, reference, env);
        }
    }
}
