/*
 * One bit per scene category, so a single mask can match several kinds; for example MainField |
 * SingleField = 24. Only bits 0 to 5 have named categories. Scene_6 to Scene_16 fill the bits from
 * 64 up to 65536, all within the int range.
 */
using pure.lua;
using System;
using System.ComponentModel;
using XLua;

namespace game.scene {


    [Flags]
    [LuaNameSpace]
    public enum SceneType {
        [Description("野外")]
        Wild = 1 << 0,
        [Description("主城")]
        MainCity = 1 << 1,
        [Description("多人副本")]
        MultiField = 1 << 2,
        [Description("主线副本")]
        MainField = 1 << 3,
        [Description("单人副本")]
        SingleField = 1 << 4,
        [Description("工会主城")]
        UnionCity = 1 << 5,
        Scene_6 = 1 << 6,
        Scene_7 = 1 << 7,
        Scene_8 = 1 << 8,
        Scene_9 = 1 << 9,
        Scene_10 =1 << 10,
        Scene_11 = 1 << 11,
        Scene_12 = 1 << 12,
        Scene_13 = 1 << 13,
        Scene_14 = 1 << 14,
        Scene_15 = 1 << 15,
        Scene_16 = 1 << 16,
    }
}
