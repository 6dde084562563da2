/*
 * Holds three option sets: which sight results to debug (none, the last, or all), how a skill
 * coefficient is changed (add, multiply by percent, or replace), and a skill hit phase.
 */
using System.ComponentModel;

namespace game.ai.firefx {
    public enum SightDebug {
        [Description("无")]
        None,

        [Description("最后一个")]
        Single,

        [Description("全部")]
        Continue,
    }

    /// <summary>
    /// 技能系数修改方式
    /// </summary>
    public enum SkillCeoffMode{
        [Description("加法")]
        Add,
        [Description("乘法(百分比)")]
        Multi,
        [Description("替换")]
        Replace
    }

    public enum SkillHitPhase {
        [Description("无")]
        None,
        [Description("最终击")]
        FinalHit,
        [Description("一击必杀")]
        KillOnce,
    }
}
