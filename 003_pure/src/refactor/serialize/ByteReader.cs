/*
 * Reads a window of a byte array that runs from _begin up to, but not including, _end. _position
 * is an index into the whole array, while the position property counts from the window start.
 * Every read with a positive size first passes assert, which checks disposal and bounds before the
 * position moves. ReadChild gives a reader over a sub-window of the same array, and Decompress
 * swaps the array for its unzipped bytes.
 */
using System;
using System.Text;
using pure.cpp;
using pure.database;
using HashCode = pure.utils.mathTools.HashCode;

namespace pure.refactor.serialize
{
    /// <summary>
    /// Reads what ByteWriter writes from a managed array: little-endian numbers, strings as an int32
    /// byte length and UTF-8 bytes, children as an int32 length and their bytes.
    /// </summary>
    public class ByteReader : IByteReader
    {
        byte[] _buffer;
        int _begin;
        int _position;
        int _end;
        bool _disposed;

        public ByteReader(byte[] buffer) : this(buffer, 0, buffer == null ? 0 : buffer.Length) { }

        public ByteReader(byte[] buffer, int offset, int size)
        {
            _buffer = buffer ?? ZeroBuffer<byte>.Buffer;
            _begin = offset;
            _position = offset;
            _end = offset + size;
            // A null buffer has already become the empty array here. For example, a 10-byte array
            // with offset 4 and size 8 gives _end 12, which is past the array, so the constructor
            // throws.
            if (offset < 0 || size < 0 || _end > _buffer.Length)
                throw new ArgumentOutOfRangeException(nameof(size), $"offset:{offset}, size:{size}, length:{_buffer.Length}");
        }

        public int byteAvailable => _end - _position;

        public int position => _position - _begin;

        void assert(int size)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(ByteReader));
            // With _position 8 and _end 10, ReadInt asks for 4 bytes and reaches 12, so it throws
            // and the position does not move.
            if (size < 0 || _position + size > _end)
                throw new ArgumentOutOfRangeException(nameof(size), $"p:{_position}, size:{size}, end:{_end}");
        }

        public byte ReadByte()
        {
            assert(1);
            return _buffer[_position++];
        }

        public bool ReadBool() => ReadByte() != 0;

        public short ReadShort()
        {
            assert(2);
            var v = BitConverter.ToInt16(_buffer, _position);
            _position += 2;
            return v;
        }

        public int ReadInt()
        {
            assert(4);
            var v = BitConverter.ToInt32(_buffer, _position);
            _position += 4;
            return v;
        }

        public uint ReadUint() => (uint)ReadInt();

        public float ReadFloat()
        {
            assert(4);
            var v = BitConverter.ToSingle(_buffer, _position);
            _position += 4;
            return v;
        }

        public long ReadLong()
        {
            assert(8);
            var v = BitConverter.ToInt64(_buffer, _position);
            _position += 8;
            return v;
        }

        public double ReadDouble()
        {
            assert(8);
            var v = BitConverter.ToDouble(_buffer, _position);
            _position += 8;
            return v;
        }

        public string ReadString()
        {
            var size = ReadInt();
            // A length of zero or less reads only its four bytes and gives an empty string.
            return size > 0 ? ReadChars(size) : string.Empty;
        }

        public string ReadChars(int len)
        {
            if (len <= 0) return string.Empty;
            assert(len);
            var s = Encoding.UTF8.GetString(_buffer, _position, len);
            _position += len;
            return s;
        }

        /// <summary>
        /// C# evaluates arguments from left to right, so the four parts are taken in their stored
        /// order.
        /// </summary>
        public HashCode ReadHash() => new HashCode(ReadUint(), ReadUint(), ReadUint(), ReadUint());

        /// <summary>
        /// A reader over the next child block, sharing this reader's array.
        /// </summary>
        public IByteReader ReadChild()
        {
            var size = ReadInt();
            // The block is checked to fit before the child is made. The parent then skips over the
            // block, and the child's position counts from 0.
            assert(size);
            var ret = new ByteReader(_buffer, _position, size);
            _position += size;
            return ret;
        }

        public byte[] ReadBytes(int len)
        {
            // A zero-length read returns the shared empty array and skips the bounds check.
            if (len == 0) return ZeroBuffer<byte>.Buffer;
            assert(len);
            var ret = new byte[len];
            Buffer.BlockCopy(_buffer, _position, ret, 0, len);
            _position += len;
            return ret;
        }

        public void Reset()
        {
            // Goes back to the window start, which is not index 0 of the array.
            _position = _begin;
        }

        /// <summary>
        /// The bytes left to read, copied; the position does not move.
        /// </summary>
        public byte[] ToBuffer()
        {
            var len = _end - _position;
            if (len == 0) return ZeroBuffer<byte>.Buffer;
            var ret = new byte[len];
            Buffer.BlockCopy(_buffer, _position, ret, 0, len);
            return ret;
        }

        /// <summary>
        /// Replaces what is left to read by its unzipped form (ByteWriter.Compress) and reads it from
        /// the start.
        /// </summary>
        public void Decompress()
        {
            // After this the reader covers only the unzipped data and _begin is 0. Bytes that were
            // read before are gone, and Reset now goes to the start of the unzipped data.
            var data = CppZipper.Unzip(ToBuffer());
            _buffer = data;
            _begin = 0;
            _position = 0;
            _end = data.Length;
        }

        public void Dispose()
        {
            // Only sets a flag. From then on, reads of a positive size throw in assert, while
            // ToBuffer and zero-length reads still work.
            _disposed = true;
        }
    }
}
