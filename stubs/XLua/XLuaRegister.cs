// Stands in for XLua's core: XLuaRegister.Init, which hooks the generated registration (translator class,
// wrap loaders, push/get pairs, typed array access) into every LuaEnv created afterwards. The generated
// code lives in another assembly, so it is found by reflection among the loaded assemblies.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace XLua
{
    public static class XLuaRegister
    {
        const string GEN_REGISTER = "XLua.CSObjectWrap.XLua_Gen_Initer_Register__";
        const string GEN_CALLBACKS = "XLua.StaticLuaCallbacksWrap";
        const BindingFlags STATIC = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Init()
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic || a == typeof(ObjectTranslator).Assembly)
                    continue;
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (var t in types)
                {
                    if (t == null)
                        continue;
                    if (t.FullName == GEN_REGISTER)
                    {
                        RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    }
                    else if (t.FullName == GEN_CALLBACKS)
                    {
                        var get = t.GetMethod("__tryArrayGet", STATIC);
                        var set = t.GetMethod("__tryArraySet", STATIC);
                        if (get != null)
                            StaticLuaCallbacks.tryArrayGet = (StaticLuaCallbacks.TryArrayGet)Delegate.CreateDelegate(typeof(StaticLuaCallbacks.TryArrayGet), get);
                        if (set != null)
                            StaticLuaCallbacks.tryArraySet = (StaticLuaCallbacks.TryArraySet)Delegate.CreateDelegate(typeof(StaticLuaCallbacks.TryArraySet), set);
                    }
                    else if (t.IsSubclassOf(typeof(ObjectTranslator)) && !t.IsAbstract
                        && t.GetConstructor(new[] { typeof(LuaEnv), typeof(IntPtr) }) != null)
                    {
                        ObjectTranslatorPool.translatorType = t;
                        RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    }
                }
            }
        }
    }
}
