/*
 * Holds the string identifiers for fire-effect node kinds: composites first, then actions, sound,
 * emitters, bullet behaviours, position pickers, target searches, checks, hit and buff handling,
 * screen effects, input and server calls, and capture effects. Values use four prefixes (fx:,
 * fxb:, fbx: and fcx:) that don't map one-to-one onto those groups. After the colon, the spelling
 * mixes camelCase and snake_case, so copy a value rather than rebuilding it from the constant's
 * name. Because each value is const, it is compiled into every assembly that reads it, and an edit
 * takes effect only after all of those users rebuild.
 */
using UnityEngine;

namespace game.ai.firefx {
    public static class FireFxType {

        /// <summary>
        /// These values are fx: plus a lowercase or camelCase word; for example, PARALLEL_SELECTOR
        /// is fx:parallelSelector, not fx:parallel_selector.
        /// </summary>
        public const string ROOT = "fx:root";
        public const string SEQUENCE = "fx:seqence";
        public const string PARALLEL = "fx:parallel";
        public const string SELECTOR = "fx:selector";
        public const string PARALLEL_SELECTOR = "fx:parallelSelector";
        public const string REPEAT = "fx:repeat";

        /// <summary>
        /// These multiword values use underscores (fx:never_stop, fx:break_time), unlike the
        /// camelCase of PARALLEL_SELECTOR just above.
        /// </summary>
        public const string NEVER_STOP = "fx:never_stop";
        public const string TIME = "fx:time";
        public const string BREAK_TIME = "fx:break_time";
        public const string RANDOM = "fx:random";

        public const string UNTIL_SUCCESS = "fx:untilSucess";
        public const string UNTIL_FAILURE = "fx:untilFailure";

        /// <summary>
        /// 指定的朝向(当前方向，目标方向，主角方向)
        /// </summary>
        public const string ACT_LOOKAT = "fx:lookAt";

        /// <summary>
        /// 朝向目标
        /// </summary>
        public const string ACT_LOOKAT_TARGET = "fx:lookAtTarget";

        /// <summary>
        /// 修正主角攻击方向
        /// </summary>
        public const string ACT_CORRECT_ORIENT = "fx:correctOrient";

        /// <summary>
        /// 停止相机跟随
        /// </summary>
        public const string ACT_STOP_CAM_FOLLOW = "fx:stopCameraFollow";

        /// <summary>
        /// 设置主角动作
        /// </summary>
        public const string ACT_ANIMATION = "fx:anim";
        /// <summary>
        /// 更改武器
        /// </summary>
        public const string ACT_CHANGE_WEAPON = "fx:change_weapon";
        /// <summary>
        /// 推开对手效果
        /// </summary>
        public const string ACT_PUSH = "fx:push";

        /// <summary>
        /// 把对手拉过来
        /// </summary>
        public const string ACT_PULL = "fx:pull";

        /// <summary>
        /// 移动
        /// </summary>
        public const string ACT_MOVE = "fx:move";

        /// <summary>
        /// fx:move is a prefix of fx:move_collide, so a StartsWith test against ACT_MOVE would also
        /// accept this value; only an exact comparison keeps the two apart.
        /// </summary>
        public const string ACT_MOVE_COLLIDE = "fx:move_collide";

        //主角转向
        public const string ACT_TURN_ORIENT = "fx:turnorient";

        /// <summary>
        /// 受控制的移动
        /// </summary>
        public const string ACT_CONTROL_MOVE = "fx:controlmove";
        
        /// <summary>
        /// 监视光柱移动
        /// </summary>
        public const string ACT_IO_MOVE_WATCHER = "fx:iomovewatcher";

        /// <summary>
        /// 受控制的方向
        /// </summary>
        public const string ACT_CONTROL_ORIENT = "fx:controlorient";

        /// <summary>
        /// 设置碰撞回弹力， 并取消受击
        /// </summary>
        public const string ACT_HIT_REBOUND = "fx:hitrebound";

        /// <summary>
        /// 护盾
        /// </summary>
        public const string ACT_SHIELD = "fx:shield";

        /// <summary>
        /// 技能保护
        /// </summary>
        public const string ACT_SKILL_PROTECT = "fx:skillprotect";

        /// <summary>
        /// 技能CD复位标记
        /// </summary>
        public const string ACT_MARK_CD_CLEAR_FLAG = "fx:mark_cd_clear_flag";

        /// <summary>
        /// 清除上个技能的CD
        /// </summary>
        public const string ACT_CLEAR_PREV_SKILL_CD = "fx:clear_prev_skill_cd";

        /// <summary>
        /// 清除指定技能槽的cd
        /// </summary>
        public const string ACT_CLEAR_CD_ON_SLOT = "fx:clear_cd_on_slot";

        /// <summary>
        /// 打断技能
        /// </summary>
        public const string ACT_HIT_BREAK = "fx:hitbreak";

        /// <summary>
        /// 限制攻击方向
        /// </summary>
        public const string ACT_LIMIT_ATTACK_ORIENT = "fx:limit_attack_orient";

        /// <summary>
        /// 追踪(移动到)指定目标
        /// </summary>
        public const string ACT_CHASE_MOVE = "fx:chase_move";

        /// <summary>
        /// This value is camelCase (fx:moveToTarget), like ACT_TWEEN_TO_TARGET below, while the
        /// chase action above uses fx:chase_move.
        /// </summary>
        public const string ACT_MOVE_TO_TARGET = "fx:moveToTarget";
        
        /// <summary>
        /// Tween到(移动到)指定目标
        /// </summary>
        public const string ACT_TWEEN_TO_TARGET = "fx:tweenToTarget";

        /// <summary>
        /// 等待受击计算完成
        /// </summary>
        public const string ACT_WAIT_HIT_DONE = "fx:waitHitDone";

        /// <summary>
        /// 播放声音
        /// </summary>
        public const string SOUND = "fx:sound";

        /// <summary>
        /// 播放辅助动作
        /// </summary>
        public const string ACT_AUX_ANIMATION = "fx:aux_anim";

        /// <summary>
        /// 设置 TimeScale
        /// </summary>
        public const string ACT_TIMESCALE = "fx:time_scale";

        /// <summary>
        /// 设置全局在秒数
        /// </summary>
        public const string ACT_GLOBAL_TIMESCALE = "fx:global_time_scale";

        /// <summary>
        /// 计算主角动画的Indx
        /// </summary>
        public const string ACT_CALC_ANIM_INDEX = "fx:calc_anim_index";

        /// <summary>
        /// 获取主角动画的Indx
        /// </summary>
        public const string ACT_GET_ANIM_INDEX = "fx:get_anim_index";
        
        /// <summary>
        /// 召唤助手(英杰)技能
        /// </summary>
        public const string ACT_SUMMON = "fx:summon";
        
        /// <summary>
        /// 取消子弹锁定
        /// </summary>
        public const string ACT_UNLOCK_BULLET = "fx:unlock_bullet";

        /// <summary>
        /// The value has an npc_ part (fx:npc_set_mode) that the constant name lacks, so search for
        /// the value string as well as the name when tracing uses.
        /// </summary>
        public const string SET_MODE = "fx:npc_set_mode";

        /// <summary>
        /// These four values share the fx: prefix, though only the first three names start with
        /// ACT_; ACT_SET_EXTRA_CD holds fx:set_skill_extra_cd.
        /// </summary>
        public const string ACT_FIRE_SKILL = "fx:fire_skill";

        public const string ACT_TAUNT = "fx:taunt";

        public const string ACT_SET_EXTRA_CD = "fx:set_skill_extra_cd";

        public const string RANDOM_CURVE = "fx:randomcurve";

        /// <summary>
        /// Emitter - 在自身位置生成子弹
        /// </summary>
        public const string EMITTER_NORMAL = "fx:emit_normal";

        /// <summary>
        /// Emitter values use fx:, the same prefix as the composite and action kinds, while the
        /// bullet values after them use fxb: or fbx:.
        /// </summary>
        public const string EMITTER_LINE = "fx:emit_line";

        /// <summary>
        /// Emitter - 子弹创建后，寻找下一个目标继续发射
        /// </summary>
        public const string EMITTER_BOUNCE = "fx:emit_bounce";

        /// <summary>
        /// 在当前位置创建/追加
        /// </summary>
        public const string BULLET_CREATE = "fxb:create";

        /// <summary>
        /// 子弹 - 飞行 
        /// </summary>
        public const string BULLET_FLY = "fxb:fly";
        /// <summary>
        /// Both values take fxb: and are single lowercase words with no separator (fxb:flysin,
        /// fxb:startlighten).
        /// </summary>
        public const string BULLET_FLYSIN = "fxb:flysin";
        public const string BULLET_START_LIGHTEN = "fxb:startlighten";


        /// <summary>
        /// 子弹 - 坠落
        /// </summary>
        public const string BULLET_FALL = "fxb:fall";

        public const string BULLET_PLAY = "fxb:play";

        /// <summary>
        /// 子弹 - 抛物线飞
        /// </summary>
        public const string BULLET_PARABOLA = "fxb:parabola";

        public const string BULLET_SEEK = "fxb:seek";
        public const string BULLET_TWIRL = "fxb:twirl";

        /// <summary>
        /// 创建陷阱
        /// </summary>
        public const string BULLET_CREATE_TRAP = "fxb:createTrap";

        /// <summary>
        /// fxb:tween and ACT_TWEEN_TO_TARGET's fx:tweenToTarget differ in both prefix and suffix.
        /// </summary>
        public const string BULLET_TWEEN = "fxb:tween";


        /// <summary>
        /// BULLET_BONE holds fxb:bonefx, so its word order differs from its name.
        /// </summary>
        public const string BULLET_SCALE = "fxb:scale";
        public const string BULLET_BONE = "fxb:bonefx";

        /// <summary>
        /// This value shares the suffix lookAt with ACT_LOOKAT (fx:lookAt), and only the prefix
        /// separates them, so dropping or normalising prefixes would merge the two.
        /// </summary>
        public const string BULLET_LOOKAT = "fxb:lookAt";

        /// <summary>
        /// 串接子弹
        /// </summary>
        public const string BULLET_CHAIN = "fxb:fxchain"; 

        /// <summary>
        /// 绑定到目标
        /// </summary>
        public const string BULLET_FOLLOW = "fxb:follow";

        /// <summary>
        /// This value and three nearby ones (fbx:animationmove, fbx:dissolve, fbx:link_target) use
        /// fbx:, where most neighbouring bullet constants use fxb:.
        /// </summary>
        public const string BULLET_DISPOSE_WITH_RUNNER = "fbx:disposeWithRunner";

        /// <summary>
        /// Distinct from EMITTER_BOUNCE, which holds fx:emit_bounce.
        /// </summary>
        public const string BULLET_BOUNCE = "fxb:bounce";

        public const string BULLET_ANIMATION_MOVE = "fbx:animationmove";

        public const string BULLET_DISSOLVE = "fbx:dissolve";

        /// <summary>
        /// 链接到目标位置(Target Pos)
        /// </summary>
        public const string BULLET_LINK_TARGET = "fbx:link_target";

        /// <summary>
        /// fxb:screen_target differs from SCREEN_TARGET's fx:screen_target only in its prefix.
        /// </summary>
        public const string BULLET_SEARCH_TARGET = "fxb:screen_target";

        public const string BULLET_COLLIDE = "fxb:collide";

        public const string BULLET_LIFE = "fxb:life";

        /// <summary>
        /// 获取目标
        /// </summary>
        public const string BULLET_FETCH_TARGET = "fbx:fetchTarget";

        /// <summary>
        /// 刷新视线内的目标
        /// </summary>
        public const string BULLET_SCREEN_SEEK_TARGET = "fbx:screenSeekTarget";

        /// <summary>
        /// All position values use fxb:pos_ except POS_HOST, which is fbx:pos_host;
        /// POS_SCREEN_CENTER's value ends in pos_screen.
        /// </summary>
        public const string POS_AREA = "fxb:pos_area";
        public const string POS_SECTOR = "fxb:pos_sector";
        public const string POS_HOST = "fbx:pos_host";

        public const string POS_LINE = "fxb:pos_line";
        public const string POS_RING = "fxb:pos_ring";
        public const string POS_RESET_DESTINY = "fxb:pos_resetdestiny";
        public const string POS_SEARCH_IN_SIGHT = "fxb:pos_search_in_sight";
        public const string POS_DIVID_SPACE = "fxb:pos_dividspace";
        public const string POS_SCREEN_CENTER = "fxb:pos_screen";

        /// <summary>
        /// These three use fx:, unlike BULLET_SEARCH_TARGET (fxb:) and BULLET_FETCH_TARGET
        /// (fbx:fetchTarget).
        /// </summary>
        public const string SCREEN_TARGET = "fx:screen_target";

        public const string REMOVE_TARGET = "fx:remove_target";
        public const string SCREEN_TARGET_ROTATE = "fx:screen_target_rotate";
        /// <summary>
        /// 寻找召唤物
        /// </summary>
        public const string SEARCH_SUMMON = "fx:search_summon";

        public const string COUNT_SURROUND = "fx:count_surround";

        public const string ACTION_INDEX = "fx:action_index";
        /// <summary>
        /// IS_HOST_SELF holds fx:is_host, without the _self of its name.
        /// </summary>
        public const string IS_HOST_SELF = "fx:is_host";
        /// <summary>
        /// 是否暴击
        /// </summary>
        public const string IS_CRITICAL_HIT = "fx:is_critical_hit";
        /// <summary>
        /// 当前击中个数
        /// </summary>
        public const string CHECK_HIT_QTY = "fx:check_hit_qty";
        public const string CHECK_HIT_INDEX = "fx:check_hit_index";

        public const string IS_DOUBLE_HIT  =  "fx:is_double_hit";
        /// <summary>
        /// 是否击杀击
        /// </summary>
        public const string IS_KILL_HIT = "fx:is_kill_hit";

        public const string CHECK_MONSTER_TYPE = "fx:check_monster_type";
        /// <summary>
        /// 在当前目标上创建Buff
        /// </summary>
        public const string BUFF_AREA = "fxb:buff_area";

        /// <summary>
        /// fx:compare_hold_key_time is a different string from HOLD_KEY's fx:hold_key further down.
        /// </summary>
        public const string HOLD_KEY_TIME = "fx:compare_hold_key_time";

        public const string ON_HIT = "fx:on_hit";

        public const string SET_TARGET_LIMIT = "fx:set_target_limite";

        public const string CHECK_COMBO_TIME = "fx:check_combo_time";

        /// <summary>
        /// The value has a con_ part, fx:con_time_to_prev_firetime, that the name lacks.
        /// </summary>
        public const string TIME_TO_PREV_FIRETIME = "fx:con_time_to_prev_firetime";

        public const string SET_FLY_TEXT = "fx:setflytext";
        /// <summary>
        /// fx:hit_buff, fx:add_buff and CALL_BUFF's fx:call_buff are separate strings, and
        /// BUFF_AREA's fxb:buff_area uses a different prefix again.
        /// </summary>
        public const string HIT_BUFF = "fx:hit_buff";
        public const string ADD_BUFF = "fx:add_buff";
        /// <summary>
        /// 当命中时的触发器
        /// </summary>
        public const string ON_HIT_HANDLER = "fx:on_hit_handler";

        public const string TRIGGER_PROP_BUFF = "fx:trigger_prop_buff";

        public const string ADD_RUNTIME_PROPERTY = "fx:add_runtime_property";

        public const string SET_RUNTIME_PROPERTY = "fx:set_runtime_property";

        public const string SET_HIT_PHASE = "fx:set_hit_phase";

        public const string CLEAR_TARGET = "fx:clear_target";

        public const string HIT_DAMAGE = "fx:hit_damage";

        public const string HIT_END = "fx:hit_end";

        public const string TEMP_ANTIHIT = "fx:temp_antihit";
        ///<summary>
        /// 设置当前技能系数
        /// </summary>
        public const string SET_SKILL_CEOFF = "fx:set_skill_ceoff";

        /// <summary>
        /// The value ends in the plural targets: fx:hit_iterator_targets.
        /// </summary>
        public const string HIT_ITERATOR_TARGET = "fx:hit_iterator_targets";

        public const string CHECK_HIT_TARGET = "fx:check_hit_target";

        public const string CALL_BUFF = "fx:call_buff";       

        public const string CALL_FIGHT_EVENT = "fx:fight_event";

        public const string HIT_AWAY = "fx:hit_away";

        public const string HIT_DNF = "fx:hit_dnf";

        public const string HIT_PUNCH = "fx:hit_punch";

        
        public const string ADD_HIT_POWER = "fx:add_hit_power";

        public const string SHAKE_SCREEN = "fx:shake_screen";

        /// <summary>
        /// The constant's name and its value fx:radial_blur are spelled differently, so search for
        /// both when tracing uses.
        /// </summary>
        public const string RADUAL_BLUR = "fx:radial_blur";
        public const string UI_EFFECT = "fx:ui_effect";

        public const string SET_COMBO = "fx:set_combo";

        public const string FETCH_CONTINUE_SKILL = "fx:fetch_continue_skill";

        public const string HOLD_KEY = "fx:hold_key";

        public const string PRESS_KEY    = "fx:press_key";

        /// <summary>
        /// The two server values and NPC_SET_INTERACTIVE keep fx:, while the capture constants
        /// after them switch to fbx: and fcx:.
        /// </summary>
        public const string SERVER_COLLECT          = "fx:server_collect";

        public const string SERVER_PICK             = "fx:server_pick";

        public const string NPC_SET_INTERACTIVE     = "fx:npc_set_interactive";

        /// <summary>
        /// 在场景上抓捕一个自己的活物
        /// </summary>
        public const string BULLET_CAPTURE_ROUND    = "fbx:captureRound";

        /// <summary>
        /// 捕获物移速受其后代限制
        /// </summary>
        public const string CAPTURE_SPEED_DOWN      = "fcx:speeddown";
        
        /// <summary>
        /// 捕获物技能栏锁定
        /// </summary>
        public const string CAPTURE_LOCK_SLOT       = "fcx:lockslot";

        /// <summary>
        /// 后代获得一个子Buff
        /// </summary>
        public const string CAPTURE_ADDBUF          = "fcx:addbuff";
    }

}
