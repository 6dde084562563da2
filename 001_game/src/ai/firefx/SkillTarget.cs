/*
 * Names who a skill acts on, either as a single choice or as a combinable mask.
 */
using System.ComponentModel;
using System;
namespace game.ai.firefx {
    using pure.lua;
    [LuaNameSpace]
    public enum SkillTarget {
        [Description("自身")]
        Self,
        [Description("当前目标")]
        CurrentTarget,
        [Description("主目标")]
        MainTarget
    }

    /// <summary>
    /// Each mask bit is 1 shifted left by the matching SkillTarget value; for example, MainTarget
    /// is 2, which gives 4.
    /// </summary>
    [Flags][LuaNameSpace]
    public enum SkillTargetMask{
        [Description("自身")]
        Self = 1,
        [Description("当前目标")]
        CurrentTarget = 2,
        [Description("主目标")]
        MainTarget = 4
    }
}
