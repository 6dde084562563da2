using System.Text;
using pure.lua;
using pure.stateMachine;
using XLua;
using Xunit;

namespace tests.xlua
{
    // LuaManager keeps one static LuaEnv, so these tests share the collection of the other pure tests.
    [Collection("pure")]
    public class LuaManagerTests
    {
        const string PROBE = @"
local M = {}
function M.describe(path, n)
    return CS.pure.lua.LuaManager.GetLuaKey(path) .. ':' .. (n * 2)
end
return M";

        const string ACTION = @"
local A = {}
A.__index = A
function A.new() return setmetatable({ base = 40 }, A) end
function A:onEnter(ctx, data) return self.base + data end
function A:onUpdate(ctx, now) return 0 end
function A:onExit(ctx) end
return A";

        static LuaEnv s_served;

        // The env LuaManager creates, with the test modules served by a loader (the game's packed
        // reader has nothing to read here, so require falls through to it).
        static LuaEnv Env()
        {
            LuaManager.Init();
            var env = LuaManager.luaState;
            if (s_served != env)
            {
                s_served = env;
                env.AddLoader((ref string name) =>
                {
                    if (name == "xlua_probe")
                        return Encoding.UTF8.GetBytes(PROBE);
                    if (name == "xlua_action")
                        return Encoding.UTF8.GetBytes(ACTION);
                    return null;
                });
            }
            return env;
        }

        // A chunk calls a static method of the project (no generated wrap: reflection) and C#
        // reads the result; C# calls a Lua function of a module required through LuaManager.
        [Fact]
        public void LuaCallsProjectCode_AndCSharpCallsLua()
        {
            var env = Env();
            Assert.Equal("login", env.DoString<string>("return CS.pure.lua.LuaManager.GetLuaKey('ui/login.lua')", "chunk", null));

            using var probe = LuaManager.Require<LuaTable>("xlua_probe");
            using var describe = probe.Get<LuaFunction>("describe");
            Assert.Equal("login:42", describe.Func<string, int, string>("ui/login.lua", 21));
        }

        // A Lua table stands in for a C# interface (the state machine's Lua actions).
        [Fact]
        public void LuaTableImplementsInterface()
        {
            Env();
            Assert.True(LuaManager.TryCreateInstance<ILuaAction>("xlua_action", out var action, "new"));
            Assert.Equal(42, action.onEnter(null, 2));
            action.Dispose();
        }

        // A C# exception under a call from Lua is a Lua error that pcall catches; a Lua error under a
        // call from C# is a LuaException.
        [Fact]
        public void ErrorsCrossBothWays()
        {
            var env = Env();
            string msg = env.DoString<string>(
                "local ok, e = pcall(CS.pure.lua.LuaManager.TryCreateInstance, 'xlua_missing') return (not ok) and e or 'no error'",
                "chunk", null);
            Assert.Contains("xlua_missing", msg);

            var ex = Assert.Throws<LuaException>(() => LuaManager.Require<LuaTable>("xlua_missing"));
            Assert.Contains("xlua_missing", ex.Message);
        }
    }
}
