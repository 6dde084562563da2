/*
 * Reads table data from one of two sources. While the application is playing it calls functions
 * from the Lua table BridgeDataManager; otherwise it uses the IExcelReader assigned to
 * excelReader. The Lua functions are fetched lazily by ensure_manager and cached in static fields.
 */
using System;
using XLua;
using pure.lua;

#pragma warning disable 0162

namespace pure.database
{
    public static class DataManager
    {
        public const string BRIDGE = "BridgeDataManager";
        public static bool dataReady;
        static LuaFunction read_typedata;
        static LuaFunction find_by_typeid;
        static LuaFunction contains_by_typeid;
        public static IExcelReader excelReader;


        static void ensure_manager()
        {
            // Runs only after LuaManager is initialised and before readTypeData has been cached,
            // so the fetch happens once after it succeeds.
            if ((LuaManager.inited && read_typedata == null))
            {
                LuaManager.TryGet(BRIDGE, out LuaTable tb);
                if (tb == null)
                {
                    throw new Exception("BridgeDataManager.lua lost");
                }
                // readTypeData is required and throws when absent. The two lookups below are
                // optional and leave their fields null if missing.
                tb.Get("readTypeData", out read_typedata);
                if (read_typedata == null)
                {
                    throw new Exception("BridgeDataManager.readTypeDta() lost");
                }
                tb.TryGet("findDataByTypeId", out find_by_typeid);
                tb.TryGet("containsByTypeId",out contains_by_typeid);
            }
        }

        public static bool ContainsSheet(string table)
        {
            if (excelReader == null)
            {
                return false;
            }
            return excelReader.ContainsSheet(table);
        }

        public static TR ReadTypeData<T1, TR>(string table, T1 id, string param) where T1 : IComparable
        {
            // Outside play mode with no reader assigned, the default of TR is returned.
            if (!UnityEngine.Application.isPlaying)
            {
                if (excelReader!=null)
                {
                    return excelReader.Read<T1,TR>(table, id, param);
                }
                return default(TR);
            }
            ensure_manager();
            return read_typedata.Func<string, T1, string, TR>(table, id, param);
        }

        public static object SelectOne<T>(string tableName, T id)
        {
            if (!UnityEngine.Application.isPlaying)
            {
                if (excelReader != null)
                {
                    return excelReader.Select(tableName, id);
                }
                return default;
            }
            ensure_manager();
            // Returns null when the bridge has no findDataByTypeId function.
            if (find_by_typeid != null)
            {
                return find_by_typeid.Func<string, T, object>(tableName, id);
            }

            return null;

        }

        /// <summary>
        /// Unlike the other readers, this has no non-playing branch and always goes through the Lua
        /// bridge, returning false when containsByTypeId is missing.
        /// </summary>
        public static bool ContainsByTypeId<T>(string tableName, T id)
        {
            ensure_manager();
            if (contains_by_typeid != null)
            {
                return contains_by_typeid.Func<string, T, bool>(tableName, id);
            }
            return false;
        }

        public interface IExcelReader
        {
            TR Read<T1, TR>(string table, T1 id, string param);
            object Select<T>(string table, T id);
            bool ContainsSheet(string table);
        }
    }
}
#pragma warning restore 0162
