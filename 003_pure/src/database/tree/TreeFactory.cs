using System;
using System.Collections.Generic;
using pure.refactor.serialize;

namespace pure.database.tree
{
    public delegate void TreeFieldReader(IByteReader ba, IList<string> strings, TreeCore tree);

    /// <summary>
    /// The registry of tree node types: a numeric id names each type in packed tree data and maps it
    /// to a constructor and to the reader of its fields.
    /// </summary>
    public static class TreeFactory
    {
        private struct Entry
        {
            public Func<TreeCore> create;
            public TreeFieldReader read;
        }

        private static readonly Dictionary<int, Entry> s_types = new Dictionary<int, Entry>();
        private static readonly HashSet<object> s_watched = new HashSet<object>();

        public static void Reset()
        {
            s_types.Clear();
        }

        public static void Register(int id, Func<TreeCore> create, TreeFieldReader read)
        {
            s_types[id] = new Entry { create = create, read = read };
        }

        public static bool Contains(int id) => s_types.ContainsKey(id);

        /// <summary>
        /// Makes a node of the type registered under id and reads its fields from ba; a type
        /// registered without a reader reads nothing.
        /// </summary>
        public static TreeCore Create(int id, IByteReader ba, IList<string> strings)
        {
            if (!s_types.TryGetValue(id, out var e))
                throw new Exception($"tree node type {id} is not registered");
            var node = e.create();
            e.read?.Invoke(ba, strings, node);
            return node;
        }

        /// <summary>
        /// Runners that are running trees, for inspection while debugging.
        /// </summary>
        public static IEnumerable<object> watched => s_watched;

        public static void StartWatch(object runner)
        {
            lock (s_watched) s_watched.Add(runner);
        }

        public static void StopWatch(object runner)
        {
            lock (s_watched) s_watched.Remove(runner);
        }
    }

    /// <summary>
    /// Reads one tree: a string table block (count, then the strings), then the nodes depth-first,
    /// each as its type id, a block with its fields, and its number of children.
    /// </summary>
    public static class Bin2Tree
    {
        public static T Read<T>(byte[] data, string name) where T : TreeCore
        {
            using var reader = new ByteReader(data);
            return (T)Read(reader, name);
        }

        public static TreeCore Read(IByteReader reader, string name)
        {
            var table = reader.ReadChild();
            var count = table.ReadInt();
            var strings = new List<string>(count);
            for (var i = 0; i < count; i++)
                strings.Add(table.ReadString());
            var root = read_node(reader, strings);
            root.Number(0, name);
            return root;
        }

        private static TreeCore read_node(IByteReader reader, IList<string> strings)
        {
            var id = reader.ReadInt();
            var size = reader.ReadInt();
            TreeCore node;
            using (var fields = new ByteReader(reader.ReadBytes(size)))
                node = TreeFactory.Create(id, fields, strings);
            var children = reader.ReadInt();
            for (var i = 0; i < children; i++)
                node.AddCore(read_node(reader, strings));
            return node;
        }
    }
}
