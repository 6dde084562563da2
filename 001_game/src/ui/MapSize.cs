/*
 * Flags for map sizes. Values combine, so 3 means both Big and Small.
 */
using System;

namespace game.ui
{
    [Flags]
    public enum MapSize
    {
        Big = 1,
        Small = 2
    }
}
