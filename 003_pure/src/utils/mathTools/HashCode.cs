/*
 * Holds a 128-bit hash as four uints and converts it between 16 raw bytes, 32 hex digits and the
 * struct itself. The byte cast and ToBytes both use BitConverter, so they read and write in the
 * same byte order and undo each other. Parse goes from hex to bytes to the cast, and ToString goes
 * from ToBytes to hex, so Parse(ToString()) gives the same code back. Equality compares all four
 * parts.
 */
using System;
using System.Globalization;

namespace pure.utils.mathTools
{
    /// <summary>
    /// A 128-bit hash (an MD5 digest or a GUID): four 32-bit parts taken little-endian from the 16
    /// bytes, written as 32 hex digits in byte order.
    /// </summary>
    [Serializable]
    public partial struct HashCode : IEquatable<HashCode>
    {
        public uint m0;
        public uint m1;
        public uint m2;
        public uint m3;

        public static readonly HashCode Zero = new HashCode();

        public HashCode(uint a, uint b, uint c, uint d)
        {
            m0 = a;
            m1 = b;
            m2 = c;
            m3 = d;
        }

        public bool Empty() => m0 == 0 && m1 == 0 && m2 == 0 && m3 == 0;

        public static explicit operator HashCode(byte[] bytes)
        {
            // Only the first 16 bytes are read, so a longer array is accepted and the rest is
            // ignored.
            if (bytes == null || bytes.Length < 16)
                throw new ArgumentException("a hash code needs 16 bytes");
            return new HashCode(BitConverter.ToUInt32(bytes, 0), BitConverter.ToUInt32(bytes, 4),
                BitConverter.ToUInt32(bytes, 8), BitConverter.ToUInt32(bytes, 12));
        }

        public byte[] ToBytes()
        {
            var ret = new byte[16];
            BitConverter.TryWriteBytes(new Span<byte>(ret, 0, 4), m0);
            BitConverter.TryWriteBytes(new Span<byte>(ret, 4, 4), m1);
            BitConverter.TryWriteBytes(new Span<byte>(ret, 8, 4), m2);
            BitConverter.TryWriteBytes(new Span<byte>(ret, 12, 4), m3);
            return ret;
        }

        /// <summary>
        /// Reads the 32 hex digits that ToString writes; an empty or null text gives Zero.
        /// </summary>
        public static HashCode Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
                return Zero;
            // Non-empty text of any other length throws before any digit is read.
            if (text.Length != 32)
                throw new FormatException(text + " is not a hash code");
            var bytes = new byte[16];
            for (int i = 0; i < 16; i++)
                bytes[i] = byte.Parse(text.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return (HashCode)bytes;
        }

        public static bool TryParse(string text, out HashCode code)
        {
            try
            {
                // Empty or null text is not a failure here: Parse gives Zero, so this returns
                // true.
                code = Parse(text);
                return true;
            }
            catch (FormatException)
            {
                code = Zero;
                return false;
            }
        }

        public override string ToString()
        {
            var bytes = ToBytes();
            var chars = new char[32];
            const string hex = "0123456789abcdef";
            for (int i = 0; i < 16; i++)
            {
                // The high nibble is written first and in lowercase, so byte 0xa5 writes "a5",
                // which Parse reads back.
                chars[i * 2] = hex[bytes[i] >> 4];
                chars[i * 2 + 1] = hex[bytes[i] & 0xf];
            }
            return new string(chars);
        }

        public bool Equals(HashCode o) => m0 == o.m0 && m1 == o.m1 && m2 == o.m2 && m3 == o.m3;

        public override bool Equals(object obj) => obj is HashCode o && Equals(o);

        /// <summary>
        /// Mixes the same four parts that Equals compares, so equal codes give equal results.
        /// </summary>
        public override int GetHashCode() => (int)(m0 ^ (m1 * 31) ^ (m2 * 131) ^ (m3 * 1031));

        public static bool operator ==(HashCode a, HashCode b) => a.Equals(b);

        public static bool operator !=(HashCode a, HashCode b) => !a.Equals(b);
    }
}
