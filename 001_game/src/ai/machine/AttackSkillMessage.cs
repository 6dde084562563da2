/*
 * Carries one skill cast as a value struct: the caster, the skill, a unique cast id, the target,
 * and a world point for non-entity aims.
 */
using XLua;
using UnityEngine;

namespace game.ai.machine
{
    [GCOptimize, LuaCallCSharp]
    public struct AttackSkillMessage
    {
        public long  entityId;  
        public long  skillId; 
        public long  uuid;    // 技能 uuid,具备唯一性
        public long  targetId; // 技能指向性目标不具备指向性则为0也就是指向自己
        public Vector3 world; // 指向性为非实体时使用 
    }
}
