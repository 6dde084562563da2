/*
 * Flag bits for what an NPC range is used for: chase 1, call for help 2, investigate 4. They
 * combine, so 5 is chase plus investigate.
 */
using System;
using System.ComponentModel;

namespace game.mono.range {

    [Flags]
    public enum NpcRangeUsage {
        [Description("追击")]
        Chase = 1 << 0,
        [Description("求援")]
        CallHelp = 1 << 1,
        [Description("调查")]
        Investigate = 1 << 2,
    }
}
