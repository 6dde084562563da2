/*
 * Flags for what sight permits: Hit 1 and CanSee 2, which combine as 3.
 */
using System;
using System.ComponentModel;

namespace game.mono.range {

    [Flags]
    public enum SightWork {
        [Description("可击中")]
        Hit = 1 << 0,
        [Description("可看见")]
        CanSee = 1 << 1,
    }
}
