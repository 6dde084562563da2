/*
 * Bundles what a skill check needs: the owner, the target, the attack-entry time as a double, and
 * a distance.
 */
using XLua;

namespace game.ai.machine.vo
{
    [GCOptimize, LuaCallCSharp]
    public struct SkillRetrieverInfo
    {
        public long   entityId;         // 检验技能所属主体
        public long   targetId;         // 检验技能目标
        public double enterAttackTime;  // 每次进入攻击时的时间链
        public float  distance;         // 距离
    }
}
