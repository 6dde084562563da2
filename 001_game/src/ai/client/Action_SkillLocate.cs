/*
 * Describes a skill-locate action for one unit: the unit id, skill id, slot, a prefab hash and a
 * range, exposed to Lua through XLua. Members marked BlackList are left out of the Lua bindings,
 * so Lua only sees the fields, Execute and ToString. Execute forwards the action to the unit's
 * attack collection only when the unit is the scene's follow target.
 */
using pure.lua;
using pure.utils;
using UnityEngine;
using XLua;
using pure.utils.mathTools;
using game.manager;

namespace game.ai.client
{
    [LuaCallCSharp]
    [GCOptimize]
    [LuaNameSpace]
    public struct Action_SkillLocate
    {
        public long id;
        public long skillId;
        public int slot;
        public HashCode prefab;
        public Vector2 range;
        [BlackList]
        public bool Equals(Action_SkillLocate other)
        {
            return id == other.id && skillId == other.skillId && slot == other.slot && prefab.Equals(other.prefab) && range.Equals(other.range);
        }
        [BlackList]
        public override bool Equals(object obj)
        {
            return obj is Action_SkillLocate && Equals((Action_SkillLocate) obj);
        }
        [BlackList]
        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the fields with the usual multiply-by-397 and XOR pattern; unchecked
                // lets the multiplication wrap instead of throwing on overflow.
                var hashCode = skillId.GetHashCode();
                hashCode = (hashCode * 397) ^ id.GetHashCode();
                hashCode = (hashCode * 397) ^ slot;
                hashCode = (hashCode * 397) ^ prefab.GetHashCode();
                hashCode = (hashCode * 397) ^ range.GetHashCode();
                return hashCode;
            }
        }
        [BlackList]
        public static implicit operator bool(Action_SkillLocate info)
        {
            // Truthiness needs only a non-zero skillId and a non-empty prefab, so id, slot and
            // range don't affect it.
            return info.skillId != 0 && !info.prefab.Empty();
        }
        [BlackList]
        public static bool operator ==(Action_SkillLocate a, Action_SkillLocate b)
        {
            return a.id == b.id && a.skillId == b.skillId && a.slot == b.slot && a.prefab == b.prefab && a.range == b.range;
        }
        [BlackList]
        public static bool operator !=(Action_SkillLocate a, Action_SkillLocate b)
        {
            return !(a == b);
        }

        [BlackList]
        public void Clear()
        {
            // The id is not reset, so a cleared action stays tied to the same unit.
            prefab = new HashCode();
            skillId = 0;
            slot = 0;
            range = Vector2.zero;
        }
        
        public void Execute(LuaFunction cb)
        {
            if (EntityManager.TryFind(id, out var unit))
            {
                // Casting to object forces a reference comparison, which bypasses any overloaded
                // == on the unit type.
                if ((object)unit == (object)SceneCenter.followTarget)
                {
                    if (!prefab.Empty())
                    {
                        // The struct is passed by value, so the attack collection gets a copy of
                        // this action.
                        unit.attackCollection.SetLocateAction(this, cb);
                    }
                }
            }
        }

        public override string ToString()
        {
            // Range is left out of the text.
            return string.Format("ASL(id:{0}, sk:{1}, slot:{2},prefab{3})", id, skillId, slot, prefab);
        }
    }
}
