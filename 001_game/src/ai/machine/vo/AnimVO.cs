/*
 * Holds one animator parameter change, with its type, an integer parameter key, a value and a
 * duration, marked for xLua access.
 */
using pure.lua;
using UnityEngine;
using XLua;

namespace game.ai.machine.vo
{
    [LuaCallCSharp, GCOptimize, LuaNameSpace]
    public struct AnimVO
    {
        public int      type;     // 动画参数类型  
        public int      name;     // 动画参数名字 
        public float    value;    // 值 
        public float    duration; // 动画持续时间 
    }
}
