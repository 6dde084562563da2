/*
 * Describes a disposable binary reader for primitives, strings, hashes, raw byte runs and nested
 * child readers. byteAvailable reports how many bytes are available, and Reset and ToBuffer act on
 * the reader as a whole.
 */
using System;

namespace pure.refactor.serialize {
    public interface IByteReader:IDisposable {
        int byteAvailable { get; }

        byte ReadByte();
        bool ReadBool();
        string ReadChars(int len);
        short ReadShort();
        int ReadInt();
        uint ReadUint();
        float ReadFloat();
        long ReadLong();
        double ReadDouble();
        string ReadString();

        pure.utils.mathTools.HashCode ReadHash();

        IByteReader ReadChild();
        void Reset();

        byte[] ToBuffer();
        byte[] ReadBytes(int len);
    }
}
