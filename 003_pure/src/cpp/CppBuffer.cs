/*
 * Pairs a raw pointer with an int size in sequential layout, so the pair can be exchanged with
 * native code.
 */
using System;
using System.Runtime.InteropServices;

namespace pure.cpp {
    [StructLayout(LayoutKind.Sequential)]
    public struct CppBuffer {
        public IntPtr ptr;
        public int size;
    }
}
