/*
 * Gives direction flags. Forward is 1 and Backward is 2, so the value 3 means both directions.
 */
using System;

namespace pure.physic {
    [Flags]
    public enum NavDirection {
        Forward = 1,
        Backward = 2,
    }
}
