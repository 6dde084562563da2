/*
 * Collects the string keys that name AI action types. Comments group them into general actions,
 * host control, decoration setup, attack, mode and tree control, personality, buff, assist-follow
 * and client movement keys. All members are public const strings on a static class, so the class
 * holds no state and callers compile the text directly into their own assemblies; changing a value
 * means rebuilding every assembly that uses it. The keys mix prefixes ("ai:", "h:", "hio:", "ais:"
 * and none at all), so any match must use the exact text rather than assume a shared prefix.
 */
namespace game.ai.machine
{
    public static class AIActionType
    {
        public const string ANIMATOR_SET        = "animBoolSetter";   // 状态机参数设置 
        public const string PATH_FIND           = "pathfind";         // 寻路移动
        public const string PATH_SOURCE_PICK    = "pathsourcepick";   // 设置寻路点 
        /// <summary>
        /// A separate key from SceneCompType.JUMP, whose text is "scene:jump"; the two never equal
        /// each other.
        /// </summary>
        public const string JUMP                = "jump";             // 跳转      
        public const string SET_FIRE_POSITION   = "aiSetFirePostion"; // 设置爆炸投射位置  
        public const string SEARCH_TARGET       = "ai:searchTarget";  // 设置目标
        public const string REMOVE_TARGET       = "ai:removeTarget";  // 移除目标 
        /// <summary>
        /// Distinct from SceneCompType.ADD_PREFAB ("scene:addPrefab"), even though the constant
        /// names read the same.
        /// </summary>
        public const string ADD_PREFAB          = "ai:addPrefab";     // 添加场景对象

        /// <summary>
        /// The text differs from SceneCompType.NPC_SET_INTERACTIVE only in its prefix, "ai:" here
        /// and "scene:" there.
        /// </summary>
        public const string SET_INTERACTIVE     = "ai:setInteractive"; // 设置行为可交互性
        public const string SET_VISIBLE         = "ai:setVisible";     // 设置是否可视
        public const string CLEAR_ATTACK_VO     = "ai:clearAttackVO";  // 清理当前攻击信息
        public const string PANEL               = "ai:panel"; 
        public const string ON_HIT              = "ai:onhit";
        public const string ON_KILL             = "ai:onkill";
        public const string BLOCK_BY_SCENE_MODE = "ai:blockBySceneMode"; // 因场景特殊状态而进入阻塞
        // 主角控制系列 
        public const string HOST_STAND              = "hstand";         // 主角直接站立
        /// <summary>
        /// These move keys and HOST_MOVE_TO_TARGET read like HostMoveMode's Push, Path, PushPath
        /// and GotoTarget, but these strings have no compile-time link to that enum.
        /// </summary>
        public const string HOST_PUSH_MOVE          = "hpushmove";      // 主角直接移动
        public const string HOST_PATH_MOVE          = "hpathmove";      // 基于分路线寻路
        public const string HOST_PUSH_PATH_MOVE     = "hpushpathmove";  // 基于单条路线寻路 
        public const string TELEPORT_SCENE          = "hteleportscene"; // 传送场景
        /// <summary>
        /// Unlike most host keys around them, HOST_TIME_OVER_IO and HOST_MARK_IO_TIME use the "ai:"
        /// prefix and snake_case text.
        /// </summary>
        public const string HOST_TIME_OVER_IO       = "ai:time_over_io";
        public const string HOST_MARK_IO_TIME       = "ai:mark_io_time";
        public const string HOST_MOVE_TO_TARGET     = "hmovetotarget";  // 移动到既有目标点
        public const string HOST_TALK_NPC           = "htalknpc";       // 进入与NPC对话状态
        public const string HOST_DEAD               = "hdead";          // 主角死亡
        public const string HOST_RESET_AUTOMODE     = "ai:hostResetAutoMode";
        public const string HOST_EXECUTED           = "hexecuted";
        public const string HOST_IO_ATTACK          = "hioAttack";
        public const string HOST_IO_MOVE            = "hioMove";
        public const string HOST_IO_CLICK_MOVE      = "hioClickMove";
        public const string HOST_LOOKAT_ATTACK_VO   = "ai:hostLookAtAttackVo";
        public const string HOST_IO_ORIENT          = "ai:hostIOOrient";
        /// <summary>
        /// This is the only key with the "hio:" prefix; the IO keys just above start with "hio" and
        /// no colon.
        /// </summary>
        public const string HOST_SET_MOUSE_DESTINY  = "hio:setMouseDestiny";
        public const string INIT_HOST               = "ai:initHost"; // 初始化主角
        public const string HOST_SET_TARGET_SELECTED= "ai:hostSetTargetSelected"; // 进入选择目标模式
        public const string HOST_FAR_AWAYTARGET     = "ai:farwayTarget"; // 割舍过远目标 
        public const string HOST_PICK_DROP          = "ai:hostPickDrop"; // 拾取掉落
        public const string HOST_DETECT_SURROUND    = "ai:hostDetectSurround"; 
        public const string HOST_DETECT_FOCUS       = "ai:hostDetectFocus";
        /// <summary>
        /// From here to TASK_GO_POSITION the keys use the "h:" prefix, unlike the "h"-led keys
        /// above that have no colon.
        /// </summary>
        public const string HOST_SET_TASK_STATUS    = "h:setTaskStatus";
        public const string CLIENT_IO_ATTACK        = "h:clientIOAttack"; 
        public const string CLIENT_ATTACK           = "h:clientAttack";
        public const string CLIENT_TERRAIN_CHECK    = "h:clientTerrainCheck";
        public const string CLIENT_KEEP_MANUAL      = "h:clientKeepManual";
        public const string TASK_CLEAR_ALL          = "h:clearAllTask";
        public const string TASK_GO_ENTITY          = "h:taskGoEntity";
        public const string TASK_GO_SCENE           = "h:taskGoScene";
        public const string TASK_GO_POSITION        = "h:taskGoPosition";
        public const string SET_IO_INFO             = "aiSetIOInfo";  // IO状态设置 
        // 装饰 
        public const string INIT_LABEL              = "aiInitLabel";       // 头顶标签初始化  
        public const string INIT_RENDERER           = "aiInitRenderer";    // renderer设置基础颜色 
        public const string INIT_CAMERA_FOLLOW      = "aiInitCamFollow";   // 初始化摄像机跟随 
        public const string INIT_FOW_EXPLORER       = "ai:initFowExplorer";
        public const string INIT_CHILDRENDERER      = "aiInitChildRenderer"; // 子物体材质颜色初始化
        public const string INIT_ACTION             = "aiInitAction"; // 开始制作行为
        public const string INIT_PATH_GUIDE         = "aiInitPathGuide"; // 寻路引导效果
        public const string INIT_PATH_DASH          = "ai:initPathDash";

        public const string ATTACK             = "aiAttack";        // 攻击动作(内部自行判别类型诸如远程近战) 
        /// <summary>
        /// Separate from AIConditionType.HAS_ATTACK_VO ("ai:hasAttackVO"); this action key carries
        /// "act" in its text.
        /// </summary>
        public const string ACT_HAS_ATTACKVO    = "ai:actHasAttackVO"; // 是否含有有效攻击VO 
        public const string PART_OFF            = "ai:partOff"; 
        public const string ADJUST_SKILL_RANGE  = "ai:adjustSkillRange";

        public const string REMOVE_TARGET_ON_RELATION_CHANGE = "ai:removeTargetOnRelationChange"; // 关系变动，移除既有目标
 
        public const string ATTACK_IDLE         = "ai:attackIdle";   // 原地不动模式下的攻击
        public const string CHASE_TARGET        = "ai:chaseTarget";  // 基于当前目标的追逐过程 

        /// <summary>
        /// Separate from SceneCompType.NPC_BACK_BIRTHPLACE ("scene:backBirthPlace").
        /// </summary>
        public const string BACK_BIRTH_PLACE   = "ai:backBirthplace";   // 回到出生点 

        public const string SET_MODE            = "ai:setMode";       // 变更决策状态 
        /// <summary>
        /// The text is "ai:checkMode", not a form of the constant's name, and it differs from
        /// AIConditionType.IS_IN_MODE ("ai:inMode"), so trace uses by this text.
        /// </summary>
        public const string BLOCK_ON_MODE       = "ai:checkMode";     // 是否在指定决策状态

        public const string RUN_ACT_TREE        = "ai:runActionTree"; // 执行行为树
        public const string BACK_ACT_TREE       = "ai:backActionTree";// 返回行为树  

        public const string BLOCK_ON_BUFF         = "ai:blockbuff"; // 眩晕阻塞
        public const string BLOCK_ON_FORCE_MOVE = "ai:blockForceMove"; 

        public const string WAIT_REBIRTH      = "ai:waitRebirth";   // 等待复活
        /// <summary>
        /// It shares WAIT_REBIRTH's comment, but its key text is separate, so the two never match
        /// each other.
        /// </summary>
        public const string WAIT_TARGET_REBIRTH = "ai:waitTargetRebirth";   // 等待复活

        public const string SEARCH_PICK_TARGET = "ai:seachPickTarget"; // 寻找拾取类目标 
        // 性格行为总管
        public const string THINK              = "ai:think";           // 思考  
        public const string SELECT_SKILL       = "ai:selectSkill";     // 出局技能 
        /// <summary>
        /// These three scene-comp keys use a bare "ai" prefix with no colon.
        /// </summary>
        public const string SET_SCENE_COMP     = "aiSetSceneComp";  // 启动场景行为组合 
        public const string RETURN_SCENE_COMP  = "aiReturnSceneComp"; // 放弃当前组合，返回进入前行为 
        public const string RUN_SCENE_COMP     = "aiRunSceneComp";

        public const string CALL_POLICE        = "ai:callPolice";
        public const string CALL_HELP          = "ai:callHelp";
        public const string RECIEVE_MESSAGE    = "ai:receiveMessage"; 
        public const string INVESTIGATE        = "ai:investigate";
        public const string HELP               = "ai:help";
        public const string FLEE               = "ai:flee";

        /// <summary>
        /// All four buff keys start with "ai:buff" followed by a lowercase word.
        /// </summary>
        public const string BUFF_VERTIGO  = "ai:buffvertigo";
        public const string BUFF_FROZEN   = "ai:bufffrozen";
        public const string BUFF_CHAOS    = "ai:buffchaos"; 
        public const string BUFF_BLIND    = "ai:buffblind";
         
        public const string FOLLOW              = "ai:assistFollow";
        public const string ASSIST_CHECK_DISTANCE = "ai:assistCheckDistance";
        public const string ASSIST_CHECK_HOST_MODE = "ai:assistCheckHostMode";
        public const string ASSIST_FOLLOW_DEAD = "ai:assistFollowDead";

        public const string CLIENT_FOLLOW_POSITION = "ai::client_follow_position";
        public const string CLIENT_NOTIFY_MOVE  = "ai::notify_move";
        /// <summary>
        /// CLIENT_HOST and CLIENT_PET use snake_case after "ai:".
        /// </summary>
        public const string CLIENT_HOST         = "ai:client_host";  
        public const string CLIENT_PET          = "ai:client_pet";
        public const string CLIENT_SEND_MOVE = "ai:client_send_move";

        /// <summary>
        /// This is the only key with the "ais:" prefix.
        /// </summary>
        public const string SERV_LISTERN_CLIENT_MOVE = "ais:listern_client_move";
    }

}
