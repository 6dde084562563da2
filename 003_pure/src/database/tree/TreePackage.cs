using System;
using System.Collections.Generic;
using pure.assetdb;
using pure.cpp;
using pure.refactor.serialize;
using pure.utils.mathTools;

namespace pure.database.tree
{
    /// <summary>
    /// The trees of one tree asset, read by name on first use.
    /// </summary>
    public abstract class TreePackage
    {
        public abstract TreePackage Parse(byte[] buffer);

        /// <summary>
        /// The packed file the pages point into, when it is downloaded rather than read from disk.
        /// </summary>
        public virtual void SetPackBuffer(byte[] buf) { }

        public abstract bool TryGet(string name, out TreeCore t);

        public abstract IEnumerable<TreeCore> GetTrees();

        public abstract bool Contains(string name);
    }

    /// <summary>
    /// The package layout from before the paged format: every tree in the one file, each as its
    /// name and a block holding the tree (Bin2Tree).
    /// </summary>
    public class TreePackageExpired : TreePackage
    {
        private readonly Asset_Tree _asset;
        private readonly Dictionary<int, byte[]> _blocks = new Dictionary<int, byte[]>();
        private readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private readonly Dictionary<int, TreeCore> _trees = new Dictionary<int, TreeCore>();

        public TreePackageExpired(Asset_Tree a)
        {
            _asset = a;
        }

        public override TreePackage Parse(byte[] buffer)
        {
            using var reader = new ByteReader(buffer);
            while (reader.byteAvailable > 0)
            {
                var name = reader.ReadString();
                var size = reader.ReadInt();
                var hash = GUID.GetHashCode(name);
                _names[hash] = name;
                _blocks[hash] = reader.ReadBytes(size);
            }

            return this;
        }

        public override bool TryGet(string name, out TreeCore t)
        {
            var hash = GUID.GetHashCode(name);
            if (_trees.TryGetValue(hash, out t))
                return true;
            if (!_blocks.TryGetValue(hash, out var block))
                return false;
            t = Bin2Tree.Read<TreeCore>(block, name);
            _trees.Add(hash, t);
            return true;
        }

        public override IEnumerable<TreeCore> GetTrees()
        {
            foreach (var kv in _names)
                TryGet(kv.Value, out _);
            return _trees.Values;
        }

        public override bool Contains(string name)
        {
            return _blocks.ContainsKey(GUID.GetHashCode(name));
        }
    }

    /// <summary>
    /// Reads a tree (the Bin2Tree layout) from a page the native reader has unpacked.
    /// </summary>
    public static class Bin2TreeV1
    {
        public static TreeCore Read(in CppBuffer buffer, string key)
        {
            using var reader = new UnsafeByteReader(in buffer);
            return Bin2Tree.Read(reader, key);
        }
    }
}
