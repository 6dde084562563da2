/*
 * Lists the string keys that name AI condition checks, kept apart from the action keys in
 * AIActionType. They are compile-time constants on a static class with no state, so callers hold
 * copies of the text.
 */
namespace game.ai.machine
{
    public static class AIConditionType
    {
        /// <summary>
        /// These three keys have no prefix, unlike the "ai:" keys below.
        /// </summary>
        public const string RUNTIME_PARAMETER   = "runtimeparameter";
        public const string HAS_JUMP_POINT      = "hasjumppoint"; 
        public const string HAS_TELEPORT        = "hasteleport";   
         
        public const string DISTANCE_CHECKER     = "ai:distanceChecker"; // 离目标/目的地的距离是否小于指定距离  
        public const string DISTANCE_TO_HOST     = "ai:distanceToHost";  // 与主角的距离是否小于指定距离  
        /// <summary>
        /// Compare AIActionType.SET_MODE ("ai:setMode") and BLOCK_ON_MODE ("ai:checkMode"); each of
        /// the three is a separate key.
        /// </summary>
        public const string IS_IN_MODE           = "ai:inMode";          // 是否处于某个决策状态 
        public const string IS_IN_SCENE_SPECIAL_MODE = "ai:inSceneSpecialMode";// 处于场景特殊控制状态 
        public const string HAS_TARGET           = "ai:hasTarget";       // 处于设置目标状态(无视是否已经归零)  
        public const string TARGET_MODE          = "ai:targetMode";      // 以某种模式检测目标实体 IsMonster IsDead IsPlayerOrSummoned  
        public const string IS_IN_CHASE_AREA     = "ai:chaseArea";       // 是否允许进入追逐区域(限定区域内允许追逐)
        public const string HAS_ACT_TREE         = "ai:hasActionTree";
        public const string HAS_CONTINUE_SKILL   = "ai:hasContinueSkill";
        /// <summary>
        /// Separate from AIActionType.ACT_HAS_ATTACKVO, whose text is "ai:actHasAttackVO".
        /// </summary>
        public const string HAS_ATTACK_VO        = "ai:hasAttackVO";
        public const string IS_IO_FIRE           = "ai:isIoFire";
        public const string IS_IO_MOVE           = "ai:isIoMove";
        public const string IS_AUTO_MODE         = "ai:isAutoMode";
        public const string IS_OPERTATE_MODE     = "ai:isOperateMode";
        public const string IS_FORCE_MOVE        = "ai:isForceMove";
        /// <summary>
        /// The text carries "host", although the constant names omit it.
        /// </summary>
        public const string HAS_TASK             = "ai:hostHasTask";
        public const string HAS_ANY_TASK         = "ai:hostHasAnyTask";
        public const string HAS_BUFF             = "ai:hasBuff"; 
        public const string HAS_MISSION          = "ai:hasMission"; // 当前是否存在指定任务，参数为任务 ID  
        public const string IS_SELECTED          = "ai:isSelected"; // 是否与主角选中因果绑定了  
        public const string TIME_TO_LAST_OPT     = "ai:timeToLastOpt"; // 距离最后一次操作后的时间
    }
    
}
