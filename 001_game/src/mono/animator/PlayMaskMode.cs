/*
 * Flag bits for playback: stop at end, new source, and loop. They combine, so 5 means StopAtEnd
 * plus Loop.
 */
using System;
using System.ComponentModel;

namespace game.mono.animator {

    [Flags]
    public enum PlayMaskMode {
        [Description("结束时停止")]
        StopAtEnd = 1 << 0,
        [Description("新增音源")]
        NewSource = 1 << 1,
        [Description("循环")]
        Loop = 1 << 2,
    }
}
