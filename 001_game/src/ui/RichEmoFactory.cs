/*
 * Static registry mapping keys to icon strings, filled from C# or from Lua tables with key and
 * icon fields.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using pure.lua;
using XLua;

namespace game.ui
{
    [LuaCallCSharp]
    [LuaNameSpace]
    public static class RichEmoFactory
    {
        private static readonly Dictionary<string, string> key_assets = new();

        [BlackList]
        public static void Register(string k, string v)
        {
            // The first value for a key wins, and later duplicates are ignored.
            if (!key_assets.ContainsKey(k))
                key_assets.Add(k, v);
        }

        [LuaNameSpace]
        public static void ParseLua(LuaTable[] tables)
        {
            foreach (var res in tables)
            {
                res.Get("key", out string k);
                res.Get("icon", out string v);
                Register(k, v);
            }
        }
    }
}
