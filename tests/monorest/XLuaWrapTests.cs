using dorlabex.ai;
using game.ai.entity;
using pure.utils.input;
using UnityEngine;
using XLua;
using Xunit;

namespace tests.monorest
{
    public class XLuaWrapTests
    {
        // What GameActivity's start does before Lua runs: the generated registration joins every env made after.
        static LuaEnv Env()
        {
            XLuaRegister.Init();
            return new LuaEnv();
        }

        // Through the WrapPusher pairs a struct and an enum go to Lua and come back by copy; the
        // Action_SkillName wrap builds one in Lua and its setters write the copy back into the Lua value.
        [Fact]
        public void WrapsCarryStructsAndEnumsByCopy()
        {
            using var env = Env();
            Assert.IsType<WrapPusher>(env.translator);

            var vo = new OperationVO { opcode = OperationCode.Fire, opsource = OperationSource.UI, io = IOAction.Hold,
                world = new Vector3(1.5f, -2, 3), slot = 4, slotSet = 5, frame = 1L << 40 };
            env.Global.Set("vo", vo);
            env.Global.Set("code", OperationCode.Locate);
            var back = env.DoString<OperationVO>("return vo");
            Assert.Equal(vo.world, back.world);
            Assert.Equal((OperationCode.Fire, OperationSource.UI, IOAction.Hold, 4, 5, 1L << 40),
                (back.opcode, back.opsource, back.io, back.slot, back.slotSet, back.frame));

            // the enum wrap's class table and __CastFrom give the same cached value C# pushed
            Assert.True(env.DoString<bool>(
                "local C = CS.game.ai.entity.OperationCode return code == C.Locate and C.__CastFrom('Locate') == code"));
            Assert.Equal(OperationCode.Move, env.DoString<OperationCode>("return CS.game.ai.entity.OperationCode.__CastFrom(1)"));

            var skill = env.DoString<Action_SkillName>(
                "local a = CS.dorlabex.ai.Action_SkillName() a.duration = 1.5 a.id = 2^40 // 1 + 3 return a");
            Assert.Equal(1.5f, skill.duration);
            Assert.Equal((1L << 40) + 3, skill.id);
        }

        // StaticLuaCallbacksWrap's typed array access: an element goes out by copy, and one written from Lua
        // (an element or a table of the struct's keys, "code" being the opcode) is read back into the array.
        [Fact]
        public void TypedArrayAccessCopiesElements()
        {
            using var env = Env();
            var arr = new OperationVO[3];
            arr[0] = new OperationVO { opcode = OperationCode.Move, world = new Vector3(7, 8, 9), slot = 2 };
            env.Global.Set("arr", arr);
            env.DoString("arr[1] = arr[0] arr[2] = { code = 2, slot = 6, world = arr[0].world }");
            Assert.Equal(arr[0].world, arr[1].world);
            Assert.Equal((OperationCode.Move, 2), (arr[1].opcode, arr[1].slot));
            Assert.Equal((OperationCode.Fire, 6, new Vector3(7, 8, 9)), (arr[2].opcode, arr[2].slot, arr[2].world));
        }
    }
}
