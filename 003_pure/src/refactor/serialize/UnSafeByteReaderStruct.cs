/*
 * Reads primitives in sequence from a raw byte pointer, confined to the window from offset to
 * offset + size. Each read is bounds-checked, then copies the bytes in machine byte order, with no
 * alignment requirement. ReadStruct reads an int length prefix, then returns a sub-reader over
 * that many bytes of the same memory and skips past them. This is a mutable struct, so a copy
 * keeps its own position, and reads made through a copy do not advance the original.
 */
using System;
using System.Runtime.CompilerServices;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;

namespace pure.refactor.serialize
{
    public struct UnSafeByteReaderStruct
    {
        private int              _position;
        private readonly int     _end;
        private readonly unsafe byte* _buffer;
        private readonly int     _begin;

        /// <summary>
        /// Bytes left between the current position and the window end.
        /// </summary>
        public long byteAvailable => _end - this._position;

        public unsafe UnSafeByteReaderStruct(byte* buf, int offset, int size)
        {
            this._buffer   = buf;
            this._position = offset;
            this._begin    = offset;
            this._end      = offset + size;
        }

        /// <summary>
        /// A failed check throws before the position moves. Sizes of zero or less also throw, so
        /// ReadStruct rejects a zero length. Example: at position 10 with end 12, a ReadInt fails
        /// because 10 + 4 &gt; 12.
        /// </summary>
        void assert(int size)
        {
            if (size <= 0 || this._position + size > this._end)
                throw new ArgumentOutOfRangeException("size",
                                                      $"p:{this._position}, size:{size}, end:{this._end}");
        }

        public unsafe byte ReadByte()
        {
            this.assert(1);
            return this._buffer[this._position++];
        }

        public bool ReadBool() => this.ReadByte() != 0;

        public unsafe short ReadShort()
        {
            this.assert(2);
            // The cast reads two bytes in place, in the machine's byte order.
            var value = *(short*)(this._buffer + this._position);
            this._position += 2;
            return value;
        }

        public unsafe int ReadInt()
        {
            this.assert(4);
            var value = *(int*)(this._buffer + this._position);
            this._position += 4;
            return value;
        }

        public uint ReadUint() => (uint)this.ReadInt();

        public unsafe float ReadFloat()
        {
            // The four bytes are read as an int, then reinterpreted as float bits without
            // conversion.
            var value = this.ReadInt();
            return *(float*)&value;
        }

        public unsafe long ReadLong()
        {
            this.assert(8);
            var value = *(long*)(this._buffer + this._position);
            this._position += 8;
            return value;
        }

        public unsafe double ReadDouble()
        {
            var value = this.ReadLong();
            return *(double*)&value;
        }

        /// <summary>
        /// C# evaluates arguments left to right, so the four uints go to the constructor in stream
        /// order.
        /// </summary>
        public HashCode ReadHash() => new HashCode(this.ReadUint(),
                                                   this.ReadUint(),
                                                   this.ReadUint(),
                                                   this.ReadUint());

        /// <summary>
        /// Example: with the int 5 at the current position, the result covers the next 5 bytes and
        /// this reader moves forward 9 bytes. Both readers point into the same memory.
        /// </summary>
        public unsafe UnSafeByteReaderStruct ReadStruct()
        {
            var size = this.ReadInt();
            this.assert(size);
            var ret = new UnSafeByteReaderStruct(this._buffer, this._position, size);
            this._position += size;
            return ret;
        }

        /// <summary>
        /// Returns to the offset given at construction, not to zero.
        /// </summary>
        public void Reset() => this._position = this._begin;
    }
}
