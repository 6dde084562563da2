/*
 * Hit reaction flags, Hit 1 and Fly 2, which combine as 3.
 */
using System;
using System.ComponentModel;

namespace game.mono.data {

    [Flags]
    public enum HitMode {
        [Description("受击动作")]
        Hit = 1 << 0,
        [Description("击飞")]
        Fly = 1 << 1,
    }
}
