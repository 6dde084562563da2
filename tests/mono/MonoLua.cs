using tests.game_ai;
using XLua;

namespace tests.mono
{
    /// The Lua env with mono.dll among the assemblies its CS table looks in (the env may have
    /// been made before the tests loaded it).
    static class MonoLua
    {
        public static LuaEnv Lua()
        {
            var env = GameAiWorld.Lua();
            var mono = typeof(VelreBex.Hotbar.MuHotbarView).Assembly;
            if (!env.translator.assemblies.Contains(mono)) env.translator.assemblies.Add(mono);
            return env;
        }
    }
}
