/*
 * Writes primitives into a caller-owned byte buffer at an increasing position. Each value goes in
 * as raw bytes in machine byte order, copied through memcpy. Every write checks that it fits
 * before the size given at construction; a write that does not fit throws and changes nothing.
 * Length is the number of bytes written so far. WriteBlock appends the written part of another
 * writer.
 */
using System;
using System.Runtime.CompilerServices;

namespace pure.refactor.serialize
{
    public unsafe struct UnsafeByteWriter
    {
        [NonSerialized]
        private int _position;

        private readonly int     _end;
        [NonSerialized]
        private readonly byte* _buffer;

        public long byteAvailable => this._end - this._position;
        public int Length => this._position;

        public byte* buffer => this._buffer;

        /// <summary>
        /// Copies 16-byte chunks as four int stores, then covers the rest with one copy each for
        /// the 8, 4, 2 and 1 bits of what remains. Example: len 23 copies 16 bytes, then 4, 2 and
        /// 1. A len of zero or less copies nothing.
        /// </summary>
        public static void memcpy(byte* src, byte* dst, int len)
        {
            if (len >= 16)
            {
                do
                {
                    ((int*)dst)[0] = ((int*)src)[0];
                    ((int*)dst)[1] = ((int*)src)[1];
                    ((int*)dst)[2] = ((int*)src)[2];
                    ((int*)dst)[3] = ((int*)src)[3];
                    dst            += 16;
                    src            += 16;
                }
                while ((len -= 16) >= 16);
            }

            if (len <= 0) return;
            if ((len & 8) != 0)
            {
                ((int*)dst)[0] = ((int*)src)[0];
                ((int*)dst)[1] = ((int*)src)[1];
                dst            += 8;
                src            += 8;
            }

            if ((len & 4) != 0)
            {
                ((int*)dst)[0] = ((int*)src)[0];
                dst            += 4;
                src            += 4;
            }

            if ((len & 2) != 0)
            {
                ((short*)dst)[0] = ((short*)src)[0];
                dst              += 2;
                src              += 2;
            }

            if ((len & 1) != 0) dst[0] = src[0];
        }

        /// <summary>
        /// Writing starts at the start of ptr. size is the capacity in bytes from there.
        /// </summary>
        public UnsafeByteWriter(byte* ptr, int size)
        {
            this._buffer   = ptr;
            this._position = 0;
            this._end      = size;
        }

        public void WriteByte(byte value) => write_byte(&value, 1);

        public void WriteInt(int value) => write_byte((byte*)&value, 4);

        public void WriteBool(bool value)
        {
            // True is stored as 1 and false as 0. UnSafeByteReaderStruct.ReadBool treats any
            // nonzero byte as true.
            var to = (byte)(value? 1 : 0);
            write_byte(&to, 1);
        }

        public void WriteShort(short value) => write_byte((byte*)&value, 2);

        public void WriteFloat(float value) => write_byte((byte*)&value, 4);

        public void WriteLong(long value) => write_byte((byte*)&value, 8);

        public void WriteDouble(double value) => write_byte((byte*)&value, 8);

        /// <summary>
        /// Copies only the bytes the other writer has written so far, not its whole capacity.
        /// </summary>
        public void WriteBlock(UnsafeByteWriter block) => write_byte(block._buffer, block._position);

        /// <summary>
        /// size counts ints, so it is shifted to bytes: 3 ints write 12 bytes.
        /// </summary>
        public void WriteInts(int* buf, int size) => write_byte((byte*)buf, size << 2);

        public void WriteBytes(byte* buf, int size) => write_byte(buf, size);

        void write_byte(byte* buf, int size)
        {
            // The check runs before the copy, so an overflowing write leaves both the buffer and
            // the position as they were.
            if (this._position + size > this._end)
            {
                var msg = $"p:{this._position}, size: {size}, end: {this._end}";
                throw new ArgumentOutOfRangeException("size", msg);
            }

            memcpy(buf, this._buffer + this._position, size);
            this._position += size;
        }

        /// <summary>
        /// A writer is true when it holds a non-null buffer. A default-constructed writer is false.
        /// </summary>
        public static implicit operator bool(UnsafeByteWriter v) => v._buffer != null;
    }
}
