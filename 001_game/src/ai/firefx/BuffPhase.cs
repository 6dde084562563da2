/*
 * Lists the moments at which buff logic can run, each with a Chinese display label set through
 * DescriptionAttribute. They run from entering and firing, through attack, hit and death, to exit,
 * scene, loot, drop, summon and item-use moments. Every member has an explicit value, so
 * reordering members keeps their numbers, and only editing a value changes what stored or
 * configured integers mean. Values rise in loose blocks with gaps (1–10, 110–120, 210–221,
 * 305–380, 410–470, 510–560, then 610 and up), so a new member can sit near related ones without
 * renumbering.
 */
using System.ComponentModel;
namespace game.ai.firefx {
    public enum BuffPhase {
        /// <summary>
        /// OnEnter has the lowest value, 1, so default(BuffPhase) is 0 and names no member; a field
        /// of this type that was never set equals no phase.
        /// </summary>
        [Description("进入时")]
        OnEnter         =   1,

        [Description("当有新Buff进入时")]
        OnAdded         =  10,

        [Description("释放技能时")]
        OnFire          = 110,

        [Description("释放技能结束时")]
        OnFireDone      = 120,
        
        [Description("更新时")]
        OnUpdate        = 210,

        [Description("护盾崩溃时")]
        OnShieldBroken  = 220,

        [Description("对方护盾崩溃时")]
        OnTargetShieldBroken  = 221,
        
        [Description("打击点")]
        HitPoint        = 305,

        [Description("采集攻击数据时")]
        OnAttackInfo    = 310,
        
        [Description("攻击计算后")]
        OnAttack        = 350,
        
        /// <summary>
        /// OtherAttack0 to OtherAttack2 are consecutive, so index k maps to 351 + k; for example,
        /// OtherAttack2 is 351 + 2 = 353.
        /// </summary>
        [Description("额外伤害 0")]
        OtherAttack0        = 351,
        
        [Description("额外伤害 1")]
        OtherAttack1        = 352,

        [Description("额外伤害 2")]
        OtherAttack2        = 353,
        
        [Description("战斗")]
        OnFight         = 380,
        
        [Description("采集受击数据时")]
        OnHitInfo      = 410,
        
        [Description("受击计算后")]
        OnHit           = 450,
        
        [Description("格挡成功时")]
        OnRebound      = 460,
        
        [Description("完美垫步时")]
        OnPerfectDodge  = 461,
        
        [Description("触发装备技时")]
        OnTriggerEquip  = 470,
        
        [Description("死亡前")]
        BeforeKill     = 510,
        
        [Description("复活后")]
        OnRebirth       = 520,
        
        [Description("死亡时")]
        OnKill          = 550,

        [Description("当击杀对手时")]
        OnTargetKilled  = 560,
        
        [Description("退出时")]
        OnExit          = 610,
        
        [Description("计算技能CD时")]
        OnSkillCd       = 700,

        [Description("随机奖励时")]
        OnMissionLoot   = 800,

        [Description("进入场景时")]
        OnEnterScene = 900,

        [Description("进入主线副本时")]
        OnEnterMainField =950,

        [Description("结算死亡惩罚时")]
        OnDeathPunish  = 960,

        [Description("领取周期随机奖励时")]
        OnSubmitRepeatLootReward = 2000,

        [Description("点击建筑时")]
        OnClickBuilding = 2001,

        [Description("当随机任务时")]
        OnRandomMission = 3000,

        [Description("获取拾取范围时")]
        OnGetPickRange = 4000,

        [Description("产生掉落时")]
        OnDrop = 4001,

        [Description("拾取掉落时")]
        OnPickDrop = 4002,
        
        [Description("当召唤助手(英杰)时")]
        OnSummonAssistant = 4003,
        
        [Description("当Npc选中时")]
        OnNpcSelectedCall = 5000,
        
        [Description("当使用道具时")]
        OnUseProps = 6000,

        [Description("当全部光盾效时时")]
        OnAllLightShieldBroken = 7000,
    }
}
