/*
 * Flag bits for special scene modes, exported to Lua. None is 0 and the other modes are single
 * bits, so Plot | IOLock = 5 means plot mode plus IO lock.
 */
using pure.lua;
using System;
using System.ComponentModel;
using XLua;

namespace game.scene {

    [Flags]
    [LuaCallCSharp]
    [GCOptimize]
    [LuaNameSpace]
    public enum SceneSpecialMode {
        None = 0,
        [Description("剧情模式")]
        Plot = 1 << 0,
        [Description("章节动画")]
        Episode = 1 << 1,
        [Description("IO锁定")]
        IOLock = 1 << 2,
        [Description("剧情前戏")]
        PlotPrefix = 1 << 3,
    }
}
