/*
 * Direction flags Forward 1, Backward 2, Left 4 and Right 8, combinable into a single mask.
 */
using System;

namespace game.mono.data {

    [Flags]
    public enum AssistLocation {
        Forward = 1 << 0,
        Backward = 1 << 1,
        Left = 1 << 2,
        Right = 1 << 3,
    }
}
