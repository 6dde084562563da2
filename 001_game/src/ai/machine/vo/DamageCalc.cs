using XLua;
using UnityEngine;
 
namespace game.ai.machine.vo
{
    /// <summary>
    /// Attack properties that damage resolution keys on. Most fields are mode ids from enumerations
    /// that are not defined in this file.
    /// </summary>
    [GCOptimize, LuaCallCSharp]
    public struct DamageCalc
    {
        public int   moveIndex;    // 发生伤害时的招数关键性属性
        public int   scope;        // 伤害范围关键性属性
        public int   elementMode;  // 物理/元素/混合 关键性属性 ATTACK_DAMAGE_MODE
        public int   rangeMode;    // 远程 近战; 关键性属性 SKILL_ATTACK_RANGE_TYPE
        public int   ceoffMode;    // 伤害性质关键性属性   
        public int   weaponMode;   // 武器依赖测试关键行属性
        public float attackAngle;  // 攻击朝正
        /// <summary>
        /// Hit index within a multi-hit attack. totalHitQty is the total number of hits, so hitQty
        /// should not exceed it.
        /// </summary>
        public int   hitQty;       // 连击数量
        public int   totalHitQty;
        public int   fxIndex;      // 特效索引
        public int   shield;       // 阻挡强度标记
        public float pushDistance;
        public bool  targetOnAir;  // 目标正在空中
    }
}
