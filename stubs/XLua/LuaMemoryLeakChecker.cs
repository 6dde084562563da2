// Stands in for XLua's core: LuaMemoryLeakChecker. A snapshot records every table reachable from _G and
// the registry with its path and entry count; a check compares two snapshots and reports the tables that
// grew in between.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using KeraLua;

namespace XLua
{
    public static class LuaMemoryLeakChecker
    {
        /// <summary>Full collection before each snapshot.</summary>
        public static bool augoGC = true;

        /// <summary>Keys whose tables are not walked.</summary>
        public static HashSet<string> ignores = new HashSet<string>();

        public class Data
        {
            internal readonly Dictionary<string, KeyValuePair<string, int>> tables = new Dictionary<string, KeyValuePair<string, int>>();
            internal readonly List<KeyValuePair<string, int>> growth = new List<KeyValuePair<string, int>>();
            internal readonly Dictionary<string, int> previous = new Dictionary<string, int>();
            public int Count => tables.Count;
        }

        const string SNAPSHOT = @"
local ignores = ...
local seen = {}
local ptrs, paths, sizes = {}, {}, {}
local queue = { debug.getregistry(), _G }
local names = { '_R', '_G' }
seen[queue[1]] = true
seen[queue[2]] = true
seen[ignores] = true
local head = 1
while head <= #queue do
    local t, path = queue[head], names[head]
    head = head + 1
    local n = 0
    for k, v in next, t do
        n = n + 1
        if type(v) == 'table' and not seen[v] then
            local kn = type(k) == 'string' and k or ('[' .. type(k) .. ']')
            if not ignores[kn] then
                seen[v] = true
                queue[#queue + 1] = v
                names[#names + 1] = path .. '.' .. kn
            end
        end
    end
    ptrs[#ptrs + 1] = string.format('%p', t)
    paths[#paths + 1] = path
    sizes[#sizes + 1] = n
end
return ptrs, paths, sizes
";

        static Data snapshot(LuaEnv env)
        {
            if (augoGC)
                env.FullGc();
            var l = env.state;
            int top = l.GetTop();
            try
            {
                if (l.LoadString(SNAPSHOT, "xlua.leakcheck") != LuaStatus.OK)
                    throw new LuaException(l.ToString(-1, false));
                l.NewTable();
                foreach (var name in ignores)
                {
                    l.PushBoolean(true);
                    l.SetField(-2, name);
                }
                if (l.PCall(1, 3, 0) != LuaStatus.OK)
                    throw new LuaException(l.ToString(-1, false));
                var data = new Data();
                int n = (int)l.RawLen(-3);
                for (int i = 1; i <= n; i++)
                {
                    l.RawGetInteger(-3, i);
                    string ptr = l.ToString(-1, false);
                    l.RawGetInteger(-3, i);
                    string path = l.ToString(-1, false);
                    l.RawGetInteger(-3, i);
                    int size = (int)l.ToInteger(-1);
                    l.Pop(3);
                    data.tables[ptr] = new KeyValuePair<string, int>(path, size);
                }
                return data;
            }
            finally
            {
                l.SetTop(top);
            }
        }

        public static Data StartMemoryLeakCheck(LuaEnv env)
        {
            return snapshot(env);
        }

        /// <summary>A new snapshot, holding the tables that grew since last.</summary>
        public static Data MemoryLeakCheck(LuaEnv env, Data last)
        {
            var data = snapshot(env);
            foreach (var pair in data.tables)
            {
                if (last.tables.TryGetValue(pair.Key, out var old) && pair.Value.Value > old.Value)
                {
                    data.growth.Add(pair.Value);
                    data.previous[pair.Value.Key] = old.Value;
                }
            }
            return data;
        }

        /// <summary>One line per grown table: its path (at most maxLevel keys deep) and its sizes before and after.</summary>
        public static string MakeLeakReport(LuaEnv env, Data data, int maxLevel)
        {
            var sb = new StringBuilder();
            sb.Append("potential leaks: ").Append(data.growth.Count).AppendLine();
            foreach (var g in data.growth)
            {
                string[] keys = g.Key.Split('.');
                string path = keys.Length > maxLevel + 1 ? string.Join(".", keys, 0, maxLevel + 1) + "..." : g.Key;
                sb.Append(path).Append(": ").Append(data.previous[g.Key]).Append(" -> ").Append(g.Value).AppendLine();
            }
            return sb.ToString();
        }

        public static void SaveLeakReport(LuaEnv env, string file, Data data, int maxLevel)
        {
            File.WriteAllText(file, MakeLeakReport(env, data, maxLevel));
        }
    }
}
