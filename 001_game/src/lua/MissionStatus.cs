/*
 * Mission states exposed to Lua, numbered implicitly from Idle 0 to Ignore 4, each carrying a
 * Chinese Description label.
 */
using pure.lua;
using System.ComponentModel;

namespace game.lua {

    [LuaNameSpace]
    public enum MissionStatus
    {
        [Description("未领取")]
        Idle,
        [Description("进行中")]
        Running,
        [Description("已完成")]
        Success,
        [Description("失败")]
        Failure,
        [Description("可忽略")]
        Ignore,
    }


}
