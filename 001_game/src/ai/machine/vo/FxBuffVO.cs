using XLua;

namespace game.ai.machine.vo
{
    /// <summary>
    /// Buff application record. buffId is a row id in the scene fx blackboard table, not a runtime
    /// instance id.
    /// </summary>
    [GCOptimize, LuaCallCSharp]
    // buff 
    public struct FxBuffVO
    {
        public long  hostId;        // 施加者  
        public long  targetId;      // 目标
        public int   buffId;        // 在场景特效blackboard表的 id 字段 
        public float duration;      // 持续时间
        /// <summary>
        /// Maximum number of stacks of this buff on one target.
        /// </summary>
        public int   maxOverlay;    // 叠加数量 
    }
}
