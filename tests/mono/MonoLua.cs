using System.Collections.Generic;
using System.Text;
using tests.game_ai;
using XLua;

namespace tests.mono
{
    /// The Lua env with mono.dll among the assemblies its CS table looks in (the env may have
    /// been made before the tests loaded it), and the Lua modules the dorlabex bridges require,
    /// served beside game-ai's.
    static class MonoLua
    {
        static readonly Dictionary<string, string> s_modules = new Dictionary<string, string>();
        static LuaEnv s_served;

        public static LuaEnv Lua()
        {
            var env = GameAiWorld.Lua();
            var mono = typeof(VelreBex.Hotbar.MuHotbarView).Assembly;
            if (!env.translator.assemblies.Contains(mono)) env.translator.assemblies.Add(mono);
            return env;
        }

        public static LuaEnv Serve(string name, string code)
        {
            var env = Lua();
            s_modules[name] = code;
            if (s_served != env)
            {
                s_served = env;
                env.AddLoader((ref string n) => s_modules.TryGetValue(n, out var c) ? Encoding.UTF8.GetBytes(c) : null);
            }
            return env;
        }
    }
}
