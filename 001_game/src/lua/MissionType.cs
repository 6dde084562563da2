/*
 * Mission categories visible to Lua, each with a Description label. Values are implicit, from Main
 * 0 to Disable 7, so inserting a member shifts every later number.
 */
using pure.lua;
using System.ComponentModel;

namespace game.lua {

    [LuaNameSpace]
    public enum MissionType
    {
        [Description("主线")]
        Main,
        [Description("支线")]
        Branch,
        [Description("副本")]
        Field,
        [Description("事件")]
        RandomEvent,
        [Description("公告")]
        Billboard,
        [Description("成就")]
        Achievement,
        [Description("活动")]
        Activity,
        [Description("已取消")]
        Disable,
    }


}
