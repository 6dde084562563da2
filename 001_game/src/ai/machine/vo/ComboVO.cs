using pure.refactor;
using UnityEngine;
using XLua;

namespace game.ai.machine.vo
{
    /// <summary>
    /// One step of a combo. overlap is the part of duration that may run together with the next
    /// step. For example, 0.5 s with 0.1 s overlap lets the next step start at 0.4 s.
    /// </summary>
    [GCOptimize, LuaCallCSharp, SerializeStruct]
    public struct ComboVO
    {
        public int   type;     // 类型
        public int   id;       // 动画或 fx 的 id 
        public float duration; // 持续时间  
        public float overlap;  // 与此动画可重叠时间 
    }
}
