using System;
using System.IO;
using System.Text;
using pure.cpp;
using HashCode = pure.utils.mathTools.HashCode;

namespace pure.refactor.serialize
{
    /// <summary>
    /// Writes the layout ByteReader reads: little-endian numbers, strings as an int32 byte length and
    /// UTF-8 bytes, a child writer as an int32 length and its bytes.
    /// </summary>
    public class ByteWriter : IDisposable
    {
        byte[] _buffer = new byte[64];
        int _length;
        int _position;

        public int Length => _length;

        /// <summary>
        /// Where the next write goes; moving it back makes the next writes overwrite.
        /// </summary>
        public int position
        {
            get => _position;
            set => _position = Math.Max(0, Math.Min(value, _length));
        }

        /// <summary>
        /// Grows the storage so that `size` more bytes fit without another copy.
        /// </summary>
        public void Reserve(int size)
        {
            ensure(size);
        }

        void ensure(int more)
        {
            var need = _position + more;
            if (need <= _buffer.Length) return;
            var cap = Math.Max(need, _buffer.Length * 2);
            Array.Resize(ref _buffer, cap);
        }

        void write(ReadOnlySpan<byte> bytes)
        {
            ensure(bytes.Length);
            bytes.CopyTo(new Span<byte>(_buffer, _position, bytes.Length));
            _position += bytes.Length;
            if (_position > _length) _length = _position;
        }

        public void WriteByte(byte v)
        {
            ensure(1);
            _buffer[_position++] = v;
            if (_position > _length) _length = _position;
        }

        public void WriteBool(bool v) => WriteByte(v ? (byte)1 : (byte)0);

        public void WriteShort(short v) => write(BitConverter.GetBytes(v));

        public void WriteInt(int v) => write(BitConverter.GetBytes(v));

        public void WriteUint(uint v) => write(BitConverter.GetBytes(v));

        public void WriteFloat(float v) => write(BitConverter.GetBytes(v));

        public void WriteLong(long v) => write(BitConverter.GetBytes(v));

        public void WriteDouble(double v) => write(BitConverter.GetBytes(v));

        public void WriteString(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                WriteInt(0);
                return;
            }
            var bytes = Encoding.UTF8.GetBytes(s);
            WriteInt(bytes.Length);
            write(bytes);
        }

        /// <summary>
        /// The characters' UTF-8 bytes with no length before them (ByteReader.ReadChars).
        /// </summary>
        public void WriteChars(string s)
        {
            if (!string.IsNullOrEmpty(s)) write(Encoding.UTF8.GetBytes(s));
        }

        public void WriteHash(HashCode h)
        {
            WriteUint(h.m0);
            WriteUint(h.m1);
            WriteUint(h.m2);
            WriteUint(h.m3);
        }

        /// <summary>
        /// Writes size bytes of bytes from offset; a negative size writes all from offset on.
        /// </summary>
        public void WriteBytes(byte[] bytes, int offset = 0, int size = -1)
        {
            if (bytes == null) return;
            if (size < 0) size = bytes.Length - offset;
            write(new ReadOnlySpan<byte>(bytes, offset, size));
        }

        public unsafe void WriteBytes(byte* ptr, int size)
        {
            write(new ReadOnlySpan<byte>(ptr, size));
        }

        public unsafe void WriteInts(int* ptr, int count)
        {
            write(new ReadOnlySpan<byte>(ptr, count * 4));
        }

        public void WriteChild(ByteWriter child)
        {
            WriteInt(child._length);
            write(new ReadOnlySpan<byte>(child._buffer, 0, child._length));
        }

        /// <summary>
        /// Replaces the bytes written so far by their zipped form, which ByteReader.Decompress,
        /// ByteArrayTools.UnZip and the native reader's Decompress mode read back.
        /// </summary>
        public void Compress(int level = 6)
        {
            var zipped = CppZipper.Zip(ToBuffer(), level);
            _buffer = zipped;
            _length = zipped.Length;
            _position = _length;
        }

        public byte[] ToBuffer()
        {
            var ret = new byte[_length];
            Buffer.BlockCopy(_buffer, 0, ret, 0, _length);
            return ret;
        }

        public void WriteTo(Stream stream)
        {
            stream.Write(_buffer, 0, _length);
        }

        public void Clear()
        {
            _length = 0;
            _position = 0;
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
