/*
 * Reads primitives, strings and nested sections one after another from unmanaged memory, moving a
 * cursor between a start offset and an exclusive end. Before touching memory, reads call assert,
 * which throws if the reader is disposed or the bytes would pass the end. Multi-byte values are
 * reinterpreted in place, so byte order is the machine's own. Strings and child sections carry a
 * four-byte int length prefix. Disposing only sets a flag; the memory is never freed here.
 */
using pure.cpp;
using pure.database;
using pure.utils.mathTools;
using System;
using System.Text;
using System.Runtime.InteropServices;
using HashCode = pure.utils.mathTools.HashCode;

namespace pure.refactor.serialize {
    /// <summary>
    /// 字节读取器
    /// </summary>
    public unsafe class UnsafeByteReader: IByteReader {
        /// <summary>
        /// Bytes left between the cursor and the end bound.
        /// </summary>
        public int byteAvailable => _end - _position;
        int _position;
        readonly int _end;
        readonly byte* _buffer;
        readonly int _begin;
        bool _disposed;

        /// <param name = "buffer">缓冲区</param>
        public UnsafeByteReader(in CppBuffer buffer) : this((byte*)(void*)buffer.ptr, 0, buffer.size) { }
        /// <summary>
        /// 读取器
        /// </summary>
        /// <param name = "offset">偏移</param>
        /// <param name = "size">长度</param>
        public UnsafeByteReader(byte* buf, int offset, int size) {
            // Offsets are absolute from buf, and _begin is kept so Reset can rewind. With offset 8
            // and size 16, reads stay within [8, 24).
            _buffer = buf;
            _position = offset;
            _begin = offset;
            _end = offset + size;
        }

        void assert(int size) {
            if (_disposed)
                throw new Exception("stream disposed");
            // Sizes of zero or less are rejected, so ReadString, ReadChars and ReadBytes skip
            // assert for zero lengths.
            if (size <= 0 || _position + size > _end)
                throw new ArgumentOutOfRangeException(nameof(size), $"p:{_position}, size:{size}, end:{_end}");
        }

        public byte ReadByte() {
            assert(1);
            return _buffer[_position++];
        }

        public bool ReadBool() {
            return ReadByte() != 0;
        }

        public short ReadShort() {
            assert(2);
            // Reinterprets two bytes at the cursor directly as a short, with no alignment
            // handling.
            var ret = *(short*)(_buffer + _position);
            _position += 2;
            return ret;
        }

        public int ReadInt() {
            assert(4);
            var ret = *(int*)(_buffer + _position);
            _position += 4;
            return ret;
        }

        public uint ReadUint() {
            return (uint)ReadInt();
        }

        public float ReadFloat() {
            var val = ReadInt();
            // Keeps the int's bits unchanged and views them as a float.
            return *(float*)&val;
        }

        public long ReadLong() {
            assert(8);
            var ret = *(long*)(_buffer + _position);
            _position += 8;
            return ret;
        }

        public double ReadDouble() {
            var val = ReadLong();
            return *(double*)&val;
        }

        public HashCode ReadHash() {
            // Arguments run left to right, so the four uints are consumed in constructor parameter
            // order.
            return new HashCode(ReadUint(), ReadUint(), ReadUint(), ReadUint());
        }

        public IByteReader ReadChild() {
            // The child covers the next size bytes of the same memory, and the parent then skips
            // past them to continue after the section.
            var size = ReadInt();
            assert(size);
            var ret = new UnsafeByteReader(_buffer, _position, size);
            _position += size;
            return ret;
        }

        public string ReadString() {
            // A length of zero or less gives an empty string, and only the prefix is consumed.
            var size = ReadInt();
            if (size > 0) {
                assert(size);
                var ret = StringConvert.GetString(_buffer + _position, size);
                _position += size;
                return ret;
            }

            return string.Empty;
        }

        public string ReadChars(int len) {
            if (len > 0) {
                assert(len);
                var ret = StringConvert.GetString(_buffer + _position, len);
                _position += len;
                return ret;
            }

            return string.Empty;
        }

        public void Reset() {
            _position = _begin;
        }

        public byte[] ToBuffer() {
            // Copies from the cursor to the end without moving the cursor.
            var len = _end - _position;
            if (len < 0)
                throw new Exception("Out of Range");
            if (len == 0)
                return ZeroBuffer<byte>.Buffer;
            var ret = new byte[len];
            Marshal.Copy((IntPtr)(void *)_buffer + _position, ret, 0, len);
            return ret;
        }

        public byte[] ReadBytes(int len) {
            if (len < 0)
                throw new Exception("Out of Range");
            if (len == 0)
                return ZeroBuffer<byte>.Buffer;
            assert(len);
            var ret = new byte[len];
            // Copies len bytes from the cursor into a new managed array, then advances past them.
            Marshal.Copy((IntPtr)(void *)_buffer + _position, ret, 0, len);
            _position += len;
            return ret;
        }

        void dispose() {
            _disposed = true;
        }

        /// <summary>
        /// The finalizer and Dispose only set the flag; the memory stays untouched.
        /// </summary>
        ~UnsafeByteReader() {
            dispose();
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose() {
            dispose();
            GC.SuppressFinalize(this);
        }
    }
}
