using System.Collections.Generic;
using pure.lua;
using XLua;

namespace pure.utils.json
{
    /// <summary>
    /// JSON to Lua tables and back. A Lua table whose keys are exactly 1..n becomes a JSON array,
    /// any other table an object with its keys as text; numbers, strings and booleans map as they are.
    /// </summary>
    public static class JsonLua
    {
        public static JsonObject ToJson(this LuaTable tb)
        {
            var jo = new JsonObject();
            if (tb == null) return jo;
            tb.ForEach<object, object>((k, v) => jo[key_text(k)] = to_node(v));
            return jo;
        }

        private static string key_text(object k)
        {
            if (k is double d && d == System.Math.Floor(d)) return ((long)d).ToString();
            return k.ToString();
        }

        private static JsonNode to_node(object v)
        {
            switch (v)
            {
                case null: return JsonNull.instance;
                case string s: return s;
                case bool b: return b;
                case long l: return l;
                case int i: return i;
                case double d: return d;
                case float f: return f;
                case LuaTable t: return is_sequence(t) ? to_array(t) : (JsonNode)t.ToJson();
                default: return v.ToString();
            }
        }

        private static bool is_sequence(LuaTable t)
        {
            var count = 0;
            var keys = new HashSet<long>();
            var plain = true;
            t.ForEach<object, object>((k, v) =>
            {
                count++;
                if (k is long l) keys.Add(l);
                else if (k is double d && d == System.Math.Floor(d)) keys.Add((long)d);
                else plain = false;
            });
            if (!plain || count == 0) return false;
            for (long i = 1; i <= count; i++)
                if (!keys.Contains(i)) return false;
            return true;
        }

        private static JsonArray to_array(LuaTable t)
        {
            var arr = new JsonArray();
            for (long i = 1, n = t.Length; i <= n; i++)
                arr.Add(to_node(t.Get<long, object>(i)));
            return arr;
        }

        public static LuaTable ToLua(this JsonNode node)
        {
            return ToLua(node, LuaManager.luaState);
        }

        public static LuaTable ToLua(this JsonNode node, LuaEnv env)
        {
            if (node == null || env == null) return null;
            var tb = env.NewTable();
            if (node.isArray)
            {
                for (var i = 0; i < node.Count; i++)
                    set(tb, (long)(i + 1), node[i], env);
            }
            else
            {
                foreach (var kv in node)
                    set(tb, kv.Key, kv.Value, env);
            }

            return tb;
        }

        private static void set<TKey>(LuaTable tb, TKey key, JsonNode v, LuaEnv env)
        {
            if (v == null || v.isNull) return;
            if (v.isArray || v.isObject) tb.Set(key, ToLua(v, env));
            else if (v.isNumber) tb.Set(key, v.AsDouble);
            else if (v.isBoolean) tb.Set(key, v.AsBool);
            else tb.Set(key, v.value);
        }
    }
}
