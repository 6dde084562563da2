/*
 * Gathers the string keys for scene behaviour-tree nodes. Comments group them into control-flow,
 * scene action, presentation, tween, fx, buff, rendering, station, decorator, condition and
 * NPC-extension keys. Every key is "scene:" plus a name, which keeps it apart from the "ai:" keys
 * in AIActionType even when the constant names match. The constants sit on a stateless static
 * class and are compiled into callers, so changing a value means rebuilding each dependent
 * assembly. Constant names often differ from their text, so trace uses by the text itself.
 */
namespace game.ai.scenetree
{
    public static class SceneCompType
    {
        /// <summary>
        /// ROOT through PARALLEL_SELECTOR and the DECO_ keys share the "scene:" prefix with leaf
        /// actions, so a node's kind cannot be read from the prefix alone.
        /// </summary>
        public const string ROOT                        = "scene:root";              // 场景行为树根节点  
        public const string SEQUENCE                    = "scene:seq";               // 顺序处理 
        public const string SEQUENCE_SELECTOR           = "scene:seq_sel";           // 顺序处理,遇到失败或成功提前结束
        public const string PARALLEL                    = "scene:pal";               // 并行处理,其中一个成功结束，仅当全部结束返回成功
        public const string PARALLEL_SELECTOR           = "scene:pal_sel";           // 并行处理，其中一个成功则返回成功，仅当全部失败才会失败
        public const string TIME                        = "scene:time";              // 定时执行
        public const string ACT_LOOK_AT                 = "scene:lookAt";            // 朝向实体
        public const string OPT_ANIMATION               = "scene:optAnim";           // 播放动画   
        /// <summary>
        /// Separate from AIActionType.ADD_PREFAB ("ai:addPrefab").
        /// </summary>
        public const string ADD_PREFAB                  = "scene:addPrefab";         // 添加场景物
        public const string SET_WEATHER                 = "scene:setWeather";        // 设置天气附件效果(声效仅画面同时表现) 
        public const string FILM_SCREEN                 = "scene:filmScreen";        // 电影屏幕
        public const string PLAY_PLOT                   = "scene:playPlot";          // 播放剧情
        public const string SOUND                       = "scene:sound";             // 声效   
        public const string SOUND_SOURCE                = "scene:soundSource";       // 声源
        public const string SOUND_VOLUMN                = "scene:soundVolumn";       // 主音量
        public const string OPEN_DROP_BOX               = "scene:openDropBox";       // 打开宝箱
        public const string CALL_NPC_FUNC               = "scene:callNpcFunc";       // 调用NPC功能   
        public const string CALL_MAKE_INTERACTIVE_DROP  = "scene:callMakeInteractiveDrop"; // 调用掉落拾取过程
        public const string SHOW_HIDE_UI                = "scene:showHideUI";        // 显示或隐藏UI
        public const string UI_EFFECT                   = "scene:uiEffect";          // UI特效
        public const string SET_CHILD_ACTIVE            = "scene:setChildActive";    // 设置子对象激活状态
        public const string SET_GAMEOBJECT_ACTIVE       = "scene:setGameObjectActive"; // 设置对象激活状态
        // 表现部分  
        public const string ACT_BUBBLE                  = "scene:actBubble";         // 群聊(非对话)
        /// <summary>
        /// The text says "actSpeakNormal", not a form of the constant name, so match on the text.
        /// </summary>
        public const string ACT_SPEAK_BASIC             = "scene:actSpeakNormal";    // 普通对话
        public const string ACT_SPEAK_PANEL             = "scene:actSpeakPanel";     // 面板对话方式
        public const string ACT_REPLY                   = "scene:actReply";          // 自动交换对话
        public const string ACT_FIGHT                   = "scene:actFight"; 
        /// <summary>
        /// ACT_PLAY_FX and ACT_SET_FX_TARGET leave "act" out of their text ("scene:playFx",
        /// "scene:setFxTarget"), and so does ACT_GOTO_TARGET below.
        /// </summary>
        public const string ACT_PLAY_FX                 = "scene:playFx";        // 播放场景特效
        public const string ACT_SET_FX_TARGET           = "scene:setFxTarget";   // 设置特效目标 
        public const string ACT_PATH                    = "scene:actPath";       // 路径!!
        public const string ACT_GOTO_TARGET             = "scene:gotoTarget";    // 直接发起移动
        public const string ACT_LOCKCAM                 = "scene:actLockCam";    // 锁定主摄像机 
        public const string ACT_CAM_ELATICITY           = "scene:actCamElaticity"; // 锁定相机弹性系数
        /// <summary>
        /// The text spells out "actCameraTween", while the constant name shortens it to CAM.
        /// </summary>
        public const string ACT_CAM_TWEEN               = "scene:actCameraTween"; // 摄像机1s内缓慢解锁(锁定目标为主角则突然回跳)
        /// <summary>
        /// The text is "scene:actRelease", with no camera word, despite the ACT_CAM_ name.
        /// </summary>
        public const string ACT_CAM_RELEASE             = "scene:actRelease";     // 立即解锁
        public const string ACT_CAM_ORTHSIZE            = "scene:actCamOrthSize"; // 设置摄像机orthsize
        public const string ACT_POSITION                = "scene:actPosition";   // 设置位置到目标
        public const string ACT_DEAD_ANIM               = "scene:actDeadAnim";   // 死亡动画  
        public const string ACT_ENTER_AREA              = "scene:actEnterArea";  // 进入指定区域
        /// <summary>
        /// From ACT_RANDOM_TELEPORT through ACT_TELEPORT_ACTIVE, the ACT_ keys leave "act" out of
        /// their text, for example "scene:randomTeleport".
        /// </summary>
        public const string ACT_RANDOM_TELEPORT         = "scene:randomTeleport";// 随机传送
        /// <summary>
        /// The text is "scene:groundColor"; the ENVIOR_ part of the name does not appear in it.
        /// </summary>
        public const string ENVIOR_GROUND_COLOR         = "scene:groundColor";   // 设置场景环境色(地板)
        public const string ACT_DISPOSE                 = "scene:dispose";       // 销毁特定场景物(物体消失)
        /// <summary>
        /// Separate from AIActionType.JUMP, whose text is the bare "jump".
        /// </summary>
        public const string JUMP                        = "scene:jump";           // 跳转
        public const string ACT_CURVE_MOVE              = "scene:curveMove";      // 曲线移动
        public const string ACT_PLAY_BULLET             = "scene:playBullet";     // 播放子弹直线或曲线飞行效果
        public const string ACT_TELEPORT_ACTIVE         = "scene:teleportActive"; // 激活传送点 
        /// <summary>
        /// PLOT_TARGET_ACTOR and PLOT_TARGET_ACTOR_LIST differ only by the "List" ending in their
        /// text, so an exact match is needed to tell them apart.
        /// </summary>
        public const string PLOT_ACTOR                  = "scene:plotActor";
        public const string PLOT_TARGET_ACTOR           = "scene:plotTargetActor";
        public const string PLOT_TARGET_ACTOR_LIST      = "scene:plotTargetActorList";
        public const string PLOT_PANEL                  = "scene:plotPanel"; 
        public const string PLOT_PANEL_SPEAKER          = "scene:plotPanelSpeak";
        public const string PLOT_PANEL_CONTENT          = "scene:plotPanelContent";
        public const string LINEAR_CHASE                = "scene:linearChase";
        // Tween
        public const string TWEEN_PATH                  = "scene:tweenPath";           // 贴图动画
        public const string TWEEN_SCALE                 = "scene:tweenScale";          // 缩放动画
        public const string TWEEN_ORIENT                = "scene:tweenOrient";         // 方向转动过程 
        public const string TWEEN_LOOKAT                = "scene:tweenLookat";         // 朝向转动
        public const string TWEEN_POSITION              = "scene:tweenPosition";       // 位置过渡
        public const string TWEEN_TRANSLATE             = "scene:tweenTranslate";      // 位置偏移 
        public const string TWEEN_CHILD＿POSITION        ="scene:tweenChildPosition";  // 子位置位移
        public const string TWEEN_CHILD_FF3FPOSITION    ="scene:tweenChildPosition";  // 子位置位移
        public const string TWEEN_COLOR                 = "scene:tweenColor";          // 颜色动画
        // Fx 
        public const string FX_COLOR                    = "scene:fxColor";            // 场景特效颜色
        public const string FX_DISPER_TILE              = "scene:disperTile";         // 地面裂纹特效
        // Buff
        public const string BUFF_SPEED                  = "scene:optSpeed";           // 变速   
        // Rendering
        public const string SET_SHADOW                  = "scene:setShadow";          // 设置影子
        /// <summary>
        /// SET_SCRATCH and SET_FOOT use "scene:scratch" and "scene:footprint"; neither text
        /// includes "set".
        /// </summary>
        public const string SET_SCRATCH                 = "scene:scratch";            // 换划线:丛林用
        public const string COLLIDE_PLANT               = "scene:collidePlant";       // 碰撞植物  
        public const string SET_OCCLUSION               = "scene:setOcclusion";       // 影子打开
        public const string SET_FOOT                    = "scene:footprint";          // 脚印 
        public const string SET_FOOT_EFFECT             = "scene:footEffect";         // 脚印特效
        public const string DISSOVLE                    = "scene:dissolve";           // 溶解
        // Station
        public const string ACTIVATE_STATION            = "scene:activateStation";    // 激活站点  
        public const string SHOW_STATION_PANEL          = "scene:showStationPanel";   // 打开站点面板  
        public const string SHOW_NPC_FUNC_PANEL         = "scene:showNpcFuncPanel";   // 打开任务选择面板  
        public const string NPC_OPEN_PANEL              = "scene:npcOpenPanel";
        public const string WAIT_PANEL_CLOSE            = "scene:waitPanelClose";   
        public const string SET_JUMP_PATH               = "scene:setJumpPath";  
        // deco
        public const string DECO_REPEAT                 = "scene:deco_repeater";     // 重复
        public const string DECO_UNTIL_SUCCESS          = "scene:deco_untilSucess";  // 直到成功
        public const string DECO_UNTIL_FAILURE          = "scene:deco_untilFailure"; // 直到失败
        public const string DECO_WAIT                   = "scene:deco_wait";         // 等待
        public const string DECO_RANDOM                 = "scene:deco_random";       // 随机
        public const string DECO_NEVER_STOP             = "scene:deco_never_stop";   // 没有退出条件永不停
        // Condition
        public const string CONDITION_HAS_MISSION       = "scene:con_hasMission";     // 是否有指定任务
        public const string CONDITION_HAS_SCENE         = "scene:con_hasScene";       // 处在某个场景下
        public const string CONDITION_HAS_STATION       = "scene:con_hasstation"; 
        public const string CONDITION_HAS_THING         = "scene:con_hasThing";       // 判断当前场景内是否因为存在实体与arg lastEntityKey相关联
        public const string CONDITION_PROPERTY          = "scene:con_property";       // 属性状态   
        public const string CONDITION_NAVLAYER_CHECK    = "scene:con_navlayerCheck";  // 检测某个层级处于激活状态 
        public const string CONDITION_GENDER            = "scene:con_gender";         // 性别判定 
        public const string CONDITION_CAREER            = "scene:con_career";         // 职业判定
        public const string CONDITION_HERO              = "scene:con_hero";           // 主角对象判定
        public const string CONDITION_NEAREST_OBJ       = "scene:con_nearestObj";     // 与指定对象的距离状态
        public const string CONDITION_DISTANCE_COMPARE  = "scene:con_distanceCompare";// 两个对象距离比对   
        /// <summary>
        /// Separate from AIConditionType.IS_IN_SCENE_SPECIAL_MODE ("ai:inSceneSpecialMode") and
        /// from AIActionType.BLOCK_BY_SCENE_MODE.
        /// </summary>
        public const string CONDITION_ACTION_MODE       = "scene:con_action_mode";    // scene special action mode
        public const string CONDITION_ENTER_IDLE_COUNT  = "scene:con_enter_idle_count";// 角色激活并处于空闲状态的数量是否满足条件  
        /// <summary>
        /// The text of each CALL_ key starts with "scene:actCall", which the constant names leave
        /// out.
        /// </summary>
        public const string CALL_GATHER                 = "scene:actCallGather";      // 调用任务最终结果信息收集
        public const string CALL_FINISH_PATH            = "scene:actCallFinishPath";  // 调用寻路点某个触发器信息
        public const string CALL_ACTIVEMISSION          = "scene:actCallActiveMission"; // 调用一个激活任务 
        public const string CALL_BUILDING_BUFF          = "scene:actCallBuildingBuff";// 调用建筑特效
        // 扩展NPC行为以实现场景特效 
        public const string NPC_PATROL_RANGE            = "scene:npcPartrolRange";    // 巡逻范围   
        public const string NPC_PATROL_AREA             = "scene:npcPatrolArea";      // 巡逻区域
        public const string NPC_PATROL_PATH             = "scene:npcPatrolPath";      // 巡逻路径
        /// <summary>
        /// Distinct from AIActionType.SET_MODE ("ai:setMode").
        /// </summary>
        public const string NPC_CHANGE_MODE             = "scene:changeMode";         // 变更决策  
        /// <summary>
        /// Distinct from AIConditionType.IS_IN_MODE ("ai:inMode").
        /// </summary>
        public const string NPC_IS_MODE                 = "scene:isMode";             // 是否为特定决策 
        /// <summary>
        /// Differs from AIActionType.SET_INTERACTIVE only by prefix: "scene:" here and "ai:" there.
        /// </summary>
        public const string NPC_SET_INTERACTIVE         = "scene:setInteractive";     // 设置交互性 
        public const string NPC_USE_SKILL               = "scene:useSkill";           // 技能使用
        public const string NPC_SET_RVO                 = "scene:setRvo";             // 启用避让
        /// <summary>
        /// Separate from AIActionType.BACK_BIRTH_PLACE ("ai:backBirthplace"); the letter case of
        /// "place" differs as well.
        /// </summary>
        public const string NPC_BACK_BIRTHPLACE         = "scene:backBirthPlace";     // 直接返回当前出生点
        public const string NPC_SET_BIRTHPLACE          = "scene:setBirthPlace";      // 设置出生位置(用以变更现有出生点) 
        public const string NPC_CHANGE_RELATION         = "scene:changeRelation";     // 修改关系
        public const string NPC_PERSONALITY_PROPERTY    = "scene:personalityProperty";// 性格属性修改
        public const string NPC_CHANGE_THINK            = "scene:changeThink";        // 修改思考过程       
        public const string NPC_CHANGE_ACTION_SOURCE    = "scene:changeActionSource"; // 改变关联行为树资产  
        public const string NPC_CLEAR_ACTION_CACHE      = "scene:clearActionCache";   // 清理有关行为缓存   
        public const string NPC_FIGHT_WANDER            = "scene:fightWander";        // 战斗性游荡   
        public const string NPC_CENTER_WANDER           = "scene:centerWander";       // 中枢游荡(用于广场舞士兵和守卫) 
        public const string NPC_SET_NEARBY_PREFAB       = "scene:setNearByPrefab";    // 设置最近邻接节点   
        public const string NPC_SET_NEARBY_AREA         = "scene:setNearByArea";      // 设置最近邻接区域 
        public const string NPC_ADHERE                  = "scene:adhere";             // 黏着到某个目标  
        /// <summary>
        /// Uses snake_case text, unlike the camelCase NPC_ keys around it.
        /// </summary>
        public const string NPC_CHECK_MAGIC_BOX         = "scene:check_magic_box";
        /// <summary>
        /// Separate from AIActionType.WAIT_REBIRTH ("ai:waitRebirth").
        /// </summary>
        public const string NPC_WAIT_REBIRTH            = "scene:waitRebirth";        // 等待Npc复活
        /// <summary>
        /// The keys from here to the end have no comments. Their text is mostly "scene:" plus a
        /// camelCase form of the name, except ACT_WAIT_BUTTON, whose text is
        /// "scene:waitButtonClick".
        /// </summary>
        public const string CHANGE_CPX                  = "scene:changeCpx";       
        public const string CHANGE_SUMMONER             = "scene:changeSummoner"; 
        public const string SET_NAV_LAYER               = "scene:setNavLayer"; 
        public const string ON_NAV_LAYER                = "scene:onNavLayer";
        public const string COUNT_ON_NAV_LAYER          = "scene:countOnNavLayer";
        public const string COLLIDE_SETTING             = "scene:collideSetting";
        public const string ACT_LOCK_IO                 = "scene:actLockIO";
        public const string ACT_WAIT_BUTTON             = "scene:waitButtonClick";
    }
}
