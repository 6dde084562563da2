/*
 * Guide display flags: map 1, direction arrow 2, both 3.
 */
using System;
using System.ComponentModel;

namespace game.mono.range {

    [Flags]
    public enum GuideType {
        [Description("地图")]
        Map = 1 << 0,
        [Description("箭头")]
        Direction = 1 << 1
    }
}
