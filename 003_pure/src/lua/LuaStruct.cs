/*
 * Holds generic pairs and triples in sequential layout, so values of mixed types keep a fixed
 * field order: value0, then value1, then value2.
 */
using System.Runtime.InteropServices;

namespace pure.lua {
    [StructLayout(LayoutKind.Sequential)]
    public struct LuaStruct<T, T1> {
        public T value0;
        public T1 value1;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LuaStruct<T0, T1, T2> {
        public T0 value0;
        public T1 value1;
        public T2 value2;
    }
}
