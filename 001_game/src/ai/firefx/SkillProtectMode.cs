/*
 * When skill protection ends: never, after a duration, or on being hit.
 */
using System.ComponentModel;

namespace game.ai.firefx {
    public enum SkillProtectMode {
        [Description("永久")]
        Forever,

        [Description("时长")]
        Duration,

        [Description("受击时结束")]
        StopOnHit
    }
}
