/*
 * Declares four single-bit flags that can be combined. The BlackList attribute keeps this type out
 * of XLua's generated bindings.
 */
using System;
using XLua;

namespace pure.assetdb {
    [BlackList]
    [Flags]
    public enum VersionHigher {
        kStream = 0x1,
        kRemote = 0x2,
        kHotfix = 0x4,
        kApp = 0x8
    }
}
