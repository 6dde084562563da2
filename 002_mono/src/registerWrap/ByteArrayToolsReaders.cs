using System;
using System.Collections.Generic;
using pure.refactor.serialize;
using UnityEngine;

namespace registerWrap
{
    /// <summary>
    /// The ByteArrayTools calls the registered readers make that pure's ByteArrayTools lacks. A vector
    /// is its floats in order, a colour four floats (r, g, b, a), an array its count then its
    /// elements; a struct type is read by the reader PropertyWrap registered for it.
    /// </summary>
    public static class ByteArrayToolsReaders
    {
        private static readonly Dictionary<Type, Delegate> s_readers = new Dictionary<Type, Delegate>();

        extension(ByteArrayTools)
        {
            public static Vector2 ReadVec2(IByteReader ba)
            {
                return new Vector2(ba.ReadFloat(), ba.ReadFloat());
            }

            public static Vector3 ReadVec3(IByteReader ba)
            {
                return new Vector3(ba.ReadFloat(), ba.ReadFloat(), ba.ReadFloat());
            }

            public static Color ReadColor(IByteReader ba)
            {
                return new Color(ba.ReadFloat(), ba.ReadFloat(), ba.ReadFloat(), ba.ReadFloat());
            }

            public static T[] ReadArray<T>(IByteReader ba, IList<string> sp, Func<IByteReader, IList<string>, T> read)
            {
                var array = new T[ba.ReadInt()];
                for (var i = 0; i < array.Length; i++)
                {
                    array[i] = read(ba, sp);
                }
                return array;
            }

            /// <summary>
            /// A later registration for the same type replaces the earlier one.
            /// </summary>
            public static void Register<T>(Func<IByteReader, IList<string>, T> read)
            {
                s_readers[typeof(T)] = read;
            }

            public static T Read<T>(IByteReader ba, IList<string> sp)
            {
                if (!s_readers.TryGetValue(typeof(T), out var read))
                {
                    throw new InvalidOperationException("no reader registered for " + typeof(T));
                }
                return ((Func<IByteReader, IList<string>, T>)read)(ba, sp);
            }
        }
    }
}
