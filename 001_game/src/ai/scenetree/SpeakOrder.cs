/*
 * Whether speech lines run in sequence or at random; sequence is the default.
 */
using System.ComponentModel;
using pure.lua;
using XLua;

namespace game.ai.scenetree
{
    [LuaNameSpace]
    public enum SpeakOrder
    {
        [Description("顺序")]
        Squence,

        [Description("随机")]
        Random,

    }
}
