/*
 * Shared key values for AI machine parameters and blackboard entries, computed once when the class
 * is first used. The int keys are string hashes of parameter names. The long keys are 64-bit
 * hashes of blackboard names from GUID.GetHashCode64, so code that reads or writes these entries
 * must use these fields rather than the raw names.
 */
using pure.utils.mathTools;

namespace game.ai.machine
{
    public static class AIMachineParameter
    {
        /// <summary>
        /// Each int key is the .NET string hash of its name, so two names with equal hashes would
        /// map to one key.
        /// </summary>
        public static readonly int MOVE_MODE = "moveMode".GetHashCode();
        
        /// <summary>
        /// 操作模式
        /// </summary>
        public static readonly int OPERATE_MODE = "operateMode".GetHashCode();


        /// <summary>
        /// 技能触发开关
        /// </summary>
        public static readonly int SKILL_TRIGGER = "skillTrigger".GetHashCode();
        public static readonly int IS_ATTACKING = "isAttacking".GetHashCode();
        public static readonly int IS_JUMPING = "isJumping".GetHashCode();
        public static readonly int IS_SKILLING = "isSkilling".GetHashCode();
        public static readonly int IS_LOCK_BY_SKILL = "skillLocked".GetHashCode();
        public static readonly int ASSIST_CEOFF = "assistCeoff".GetHashCode();

        /// <summary>
        /// 被击触发
        /// </summary>
        public static readonly int TRIGGER_ON_HIT = "onHit".GetHashCode();

        /// <summary>
        /// 击杀触发
        /// </summary>
        public static readonly int TRIGGER_ON_KILL = "onKill".GetHashCode();

        /// <summary>
        /// 自动施法
        /// </summary>
        public static readonly int TRIGGER_AUTOSKILL = "autoSkill".GetHashCode();

        public static readonly int ON_HIT_AWAY = "onHitAway".GetHashCode();

        public static readonly int CAN_HIT = "canHit".GetHashCode();


        #region BLACKBORAD

        /// <summary>
        /// Blackboard names carry the bbinfo: prefix before hashing.
        /// </summary>
        public static readonly long BB_DESTINY = GUID.GetHashCode64("bbinfo:destiny");
        public static readonly long BB_SCENE_COMP_SOURCE = GUID.GetHashCode64("bbinfo:scenecompsource");
        public static readonly long BB_PATH_SOURCE_DATA = GUID.GetHashCode64("bbinfo:pathsourcedata");
        public static readonly long BB_PATH_INFO = GUID.GetHashCode64("bbinfo:pathinfo");
        public static readonly long BB_JUMP_POINT = GUID.GetHashCode64("bbinfo:jumppoint");

        #endregion
    }
}
