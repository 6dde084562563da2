/*
 * A normal or selected speech state; Normal is 0 and so the default.
 */
using System.ComponentModel;
using pure.lua;
using XLua;

namespace game.ai.scenetree
{
    [LuaNameSpace]
    public enum SpeakMode
    {
        [Description("正常状态")]
        Normal,

        [Description("选中状态")]
        Selected,

    }
}
