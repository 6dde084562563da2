/*
 * Gives path search outcomes. Each one is a distinct bit from 0x1 to 0x8, so results can be
 * combined.
 */
using System;

namespace pure.physic {
    [Flags]
    public enum PathFoundResult {
        Success = 0x1,
        ReachMax = 0x2,
        OpenEmpty = 0x4,
        Failure = 0x8
    }
}
