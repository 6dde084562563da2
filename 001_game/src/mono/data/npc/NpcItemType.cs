/*
 * Lua-visible kind of an NPC item: currency 0, props 1, or a live property 2.
 */
using pure.lua;
using System.ComponentModel;
namespace game.mono.data.npc {

    [LuaNameSpace]
    public enum NpcItemType {
        [Description("资源")]
        Currency = 0,
        [Description("道具")]
        Props = 1,
        [Description("实时属性")]
        Property = 2,
    }
}
