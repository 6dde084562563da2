/*
 * Lua-visible flag bits for control effects of buffs. The values skip 1 << 4, so Frozen is 32
 * while Vertigo is 8.
 */
using pure.lua;
using System;
using System.ComponentModel;

namespace game.mono.data {


    [LuaNameSpace]
    [Flags]
    public enum BuffControlMode {
        [Description("减速")]
        Speed = 1 << 0,
        [Description("致盲[麻痹]")]
        Blind = 1 << 1,
        [Description("混乱")]
        Chaos = 1 << 2,
        [Description("眩晕")]
        Vertigo = 1 << 3,
        [Description("冰冻")]
        Frozen = 1 << 5,
    }
}
