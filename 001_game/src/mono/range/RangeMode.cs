/*
 * Range shape, either round or an area, numbered 0 and 1.
 */
using System.ComponentModel;

namespace game.mono.range {
    public enum RangeMode {
        [Description("圆形")]
        Round,
        [Description("区域")]
        Area
    }
}
