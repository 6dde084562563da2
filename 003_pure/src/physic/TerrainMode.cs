/*
 * Gives terrain kinds: passable, blocked, safe zone, and team zone. The description of the team
 * zone marks it as unused for now.
 */
using System.ComponentModel;

namespace pure.physic {
    public enum TerrainMode {
        [Description("可通行")]
        Passable,

        [Description("不可通行")]
        Block,

        [Description("安全区")]
        Safe,

        [Description("组队区域(暂无用)")]
        Team,
    }
}
