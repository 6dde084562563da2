using System.Collections.Generic;
using pure.cpp;
using pure.database;

namespace pure.refactor.serialize
{
    /// <summary>
    /// Strings kept once in a shared table and written as their index in it; zip helpers.
    /// </summary>
    public static class ByteArrayTools
    {
        /// <summary>
        /// Writes the string's index in the pool, adding it on first use; null is written as -1.
        /// </summary>
        public static void WriteString(ByteWriter ba, string value, ValuePool<string> pool)
        {
            ba.WriteInt(value == null ? -1 : pool.Add(value));
        }

        /// <summary>
        /// Reads an index written by WriteString and gives that entry of the table (null for -1).
        /// </summary>
        public static string ReadString(IByteReader ba, IList<string> strings)
        {
            var index = ba.ReadInt();
            return index < 0 ? null : strings[index];
        }

        public static UnityEngine.Vector2 ReadVec2(IByteReader ba) => new UnityEngine.Vector2(ba.ReadFloat(), ba.ReadFloat());

        public static UnityEngine.Vector3 ReadVec3(IByteReader ba) => new UnityEngine.Vector3(ba.ReadFloat(), ba.ReadFloat(), ba.ReadFloat());

        private static readonly System.Collections.Generic.Dictionary<System.Type, System.Delegate> s_readers =
            new System.Collections.Generic.Dictionary<System.Type, System.Delegate>();

        /// <summary>
        /// Registers how a value of T is read from packed data, for Read.
        /// </summary>
        public static void Register<T>(System.Func<IByteReader, IList<string>, T> reader)
        {
            s_readers[typeof(T)] = reader;
        }

        public static T Read<T>(IByteReader ba, IList<string> strings)
        {
            if (!s_readers.TryGetValue(typeof(T), out var d))
                throw new System.Exception(typeof(T).Name + " has no registered reader");
            return ((System.Func<IByteReader, IList<string>, T>)d)(ba, strings);
        }

        public static byte[] UnZip(byte[] data)
        {
            return CppZipper.Unzip(data);
        }

        public static byte[] Zip(byte[] data, int level = 6)
        {
            return CppZipper.Zip(data, level);
        }
    }
}
