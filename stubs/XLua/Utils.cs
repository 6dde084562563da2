// Stands in for XLua's core: Utils, the registration helpers that the generated wraps call.
using System;
using KeraLua;
using XLua.LuaDLL;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public static class Utils
    {
        // Stack slots left by BeginObjectRegister: metatable, methods, getters, setters.
        public const int OBJ_META_IDX = -4;
        public const int METHOD_IDX = -3;
        public const int GETTER_IDX = -2;
        public const int SETTER_IDX = -1;

        // Stack slots left by BeginClassRegister: class table, its metatable, static getters, static setters.
        public const int CLS_IDX = -4;
        public const int CLS_META_IDX = -3;
        public const int CLS_GETTER_IDX = -2;
        public const int CLS_SETTER_IDX = -1;

        /// <summary>Pushes the metatable of type's userdata (a new one unless type_id names one) and empty method, getter and setter tables.</summary>
        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count,
            int getter_count, int setter_count, int type_id = -1)
        {
            var l = LuaAPI.S(L);
            int id = type_id != -1 ? type_id : translator.new_meta(l, type);
            l.RawGetInteger(LuaRegistry.Index, id);
            l.CreateTable(0, method_count);
            l.CreateTable(0, getter_count);
            l.CreateTable(0, setter_count);
        }

        /// <summary>Completes the metatable filled since BeginObjectRegister and pops the four tables.</summary>
        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, lua_CSFunction csIndexer,
            lua_CSFunction csNewIndexer, Type base_type, lua_CSFunction arrayIndexer, lua_CSFunction arrayNewIndexer)
        {
            translator.end_meta(L, type);
        }

        /// <summary>Pushes a new class table for type (creator is its constructor), its metatable and empty static getter and setter tables.</summary>
        public static void BeginClassRegister(Type type, IntPtr L, lua_CSFunction creator, int class_field_count,
            int static_getter_count, int static_setter_count)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            var l = LuaAPI.S(L);
            translator.begin_class(l, type);
            if (creator != null)
            {
                CSFunctions.Push(L, creator);
                l.SetField(-4, "__call");
            }
        }

        /// <summary>Completes the class table filled since BeginClassRegister, puts it under CS and pops the four tables.</summary>
        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            translator.end_class(L, type);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, lua_CSFunction func)
        {
            var l = LuaAPI.S(L);
            idx = l.AbsIndex(idx);
            l.PushString(name);
            CSFunctions.Push(L, func);
            l.RawSet(idx);
        }

        public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
        {
            var l = LuaAPI.S(L);
            idx = l.AbsIndex(idx);
            l.PushString(name);
            translator.PushAny(L, obj);
            l.RawSet(idx);
        }

        /// <summary>Pushes the class table of type.</summary>
        public static bool LoadCSTable(IntPtr L, Type type)
        {
            ObjectTranslatorPool.Instance.Find(L).PushClass(L, type);
            return true;
        }

        /// <summary>Pushes field_name of the table at idx (raw); false when that is nil.</summary>
        public static bool LoadField(IntPtr L, int idx, string field_name)
        {
            var l = LuaAPI.S(L);
            idx = l.AbsIndex(idx);
            if (l.Type(idx) != LuaType.Table)
            {
                l.PushNil();
                return false;
            }
            l.PushString(field_name);
            l.RawGet(idx);
            return l.Type(-1) != LuaType.Nil;
        }
    }
}
