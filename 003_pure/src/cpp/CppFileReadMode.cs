/*
 * Gives the file read options. None is 0, and Decompress and Exor are separate bits that can be
 * combined.
 */
using System;

namespace pure.cpp {
    [Flags]
    public enum CppFileReadMode {
        None = 0,
        Decompress = 0x1,
        Exor = 0x2
    }
}
