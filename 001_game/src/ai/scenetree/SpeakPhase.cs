/*
 * Speak panel stages: the normal display, then back, close and confirm button presses; Normal is
 * the zero default.
 */
using System.ComponentModel;
using pure.lua;
using XLua;

namespace game.ai.scenetree
{
    [LuaNameSpace]
    public enum SpeakPhase
    {
        [Description("面板展示")]
        Normal,

        [Description("返回按钮")]
        Back,

        [Description("立即关闭按钮")]
        Close,

        [Description("确认按钮")]
        Yes,

    }
}
