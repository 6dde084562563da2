// Stands in for XLua's core: CopyByValue, the primitive writers and readers that the generated
// PackUnpack uses to copy structs into and out of userdata buffers.
using System;

namespace XLua
{
    /// <summary>
    /// Unlike XLua, where CopyByValue is a static class whose static Pack and UnPack call the
    /// native xlua_pack_* and xlua_unpack_* functions, this stub makes them instance methods
    /// reached through instance and writes the bytes directly from C#.
    /// </summary>
    public class CopyByValue
    {
        public static readonly CopyByValue instance = new CopyByValue();

        public unsafe bool Pack(IntPtr buff, int offset, byte field)
        {
            *(byte*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out byte field)
        {
            field = *(byte*)((byte*)buff + offset);
            return true;
        }

        public unsafe bool Pack(IntPtr buff, int offset, sbyte field)
        {
            *(sbyte*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out sbyte field)
        {
            field = *(sbyte*)((byte*)buff + offset);
            return true;
        }

        public unsafe bool Pack(IntPtr buff, int offset, short field)
        {
            *(short*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out short field)
        {
            field = *(short*)((byte*)buff + offset);
            return true;
        }

        public unsafe bool Pack(IntPtr buff, int offset, ushort field)
        {
            *(ushort*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out ushort field)
        {
            field = *(ushort*)((byte*)buff + offset);
            return true;
        }

        public unsafe bool Pack(IntPtr buff, int offset, int field)
        {
            *(int*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out int field)
        {
            field = *(int*)((byte*)buff + offset);
            return true;
        }

        public unsafe bool Pack(IntPtr buff, int offset, uint field)
        {
            *(uint*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out uint field)
        {
            field = *(uint*)((byte*)buff + offset);
            return true;
        }

        public unsafe bool Pack(IntPtr buff, int offset, long field)
        {
            *(long*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out long field)
        {
            field = *(long*)((byte*)buff + offset);
            return true;
        }

        public unsafe bool Pack(IntPtr buff, int offset, ulong field)
        {
            *(ulong*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out ulong field)
        {
            field = *(ulong*)((byte*)buff + offset);
            return true;
        }

        public unsafe bool Pack(IntPtr buff, int offset, float field)
        {
            *(float*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out float field)
        {
            field = *(float*)((byte*)buff + offset);
            return true;
        }

        public unsafe bool Pack(IntPtr buff, int offset, double field)
        {
            *(double*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out double field)
        {
            field = *(double*)((byte*)buff + offset);
            return true;
        }

        public unsafe bool Pack(IntPtr buff, int offset, decimal field)
        {
            *(decimal*)((byte*)buff + offset) = field;
            return true;
        }

        public unsafe bool UnPack(IntPtr buff, int offset, out decimal field)
        {
            field = *(decimal*)((byte*)buff + offset);
            return true;
        }
    }
}
