/*
 * Wraps one position id; xLua's BlackList attribute keeps it out of the generated Lua bindings.
 */
using XLua;

namespace mono.ui
{
    [BlackList]
    public struct ItemData
    {
        public int PosId;
    }
}
