/*
 * Sight area shapes: round, sector or line, numbered 0 to 2.
 */
using System.ComponentModel;

namespace game.mono.range {
    public enum SightShape {
        [Description("圆形")]
        Round,
        [Description("扇形")]
        Sector,
        [Description("线型")]
        Line,
    }
}
