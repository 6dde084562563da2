/*
 * A serializable reference to a Lua module and a function name, resolved through LuaManager on the
 * first TryGet and cached for later calls.
 */
using pure.assetdb;
using pure.refactor;
using pure.utils.debug;
using pure.utils.fileTools;
using UnityEngine;
using XLua;

namespace pure.lua
{
    [System.Serializable]
    public class LuaScript
    {
        [Asset("lua")]
        public string lua = string.Empty;
        public string funcName = string.Empty;
        LuaTable _table;
        LuaFunction _call;
        
        public bool TryGet(out LuaTable tb, out LuaFunction call)
        {
            tb = null;
            call = null;

            // Once the table is cached, the lookup is skipped and the result depends only on the
            // cached function; the module key comes from FileTools.GetFileName of the lua path.
            if (_table == null)
            {
                if (!LuaManager.TryGet(FileTools.GetFileName(lua), out _table))
                {
                    GlobalLogger.Error(lua + " lost");
                    return false;
                }

                if (!_table.TryGet(funcName, out _call))
                {
                    GlobalLogger.Error($"{lua}.{funcName} lost");
                    return false;
                }
            }

            tb = _table;
            call = _call;
            return tb != null && _call != null;
        }
    }
}
