using System;
using System.Collections.Generic;

namespace pure.database.tree
{
    /// <summary>
    /// A node of a data tree read from a tree package. hierarchyId is the node's place in a
    /// depth-first walk from the root (the root is 0), which indexes the per-run work data.
    /// </summary>
    public abstract partial class TreeCore
    {
        public bool enabled = true;

        public int hierarchyId { get; internal set; }

        /// <summary>
        /// The name of the tree this node was read from.
        /// </summary>
        public string treeSourceKey { get; set; }

        public abstract int numChildren { get; }

        internal abstract TreeCore GetCoreAt(int index);

        internal abstract void AddCore(TreeCore child);

        /// <summary>
        /// Numbers this node and its descendants depth-first from `start`; gives the next free number.
        /// </summary>
        internal int Number(int start, string key)
        {
            hierarchyId = start++;
            treeSourceKey = key;
            for (var i = 0; i < numChildren; i++)
                start = GetCoreAt(i).Number(start, key);
            return start;
        }
    }

    /// <summary>
    /// A tree node whose children are of its own kind, kept in an array-backed list.
    /// </summary>
    public abstract partial class RuntimeTreeArray<T> : TreeCore where T : RuntimeTreeArray<T>
    {
        private readonly List<T> _children = new List<T>();

        public T parent { get; private set; }

        public T root
        {
            get
            {
                var r = (T)this;
                while (r.parent != null) r = r.parent;
                return r;
            }
        }

        public override int numChildren => _children.Count;

        public bool IsLeaf => _children.Count == 0;

        public T GetChildAt(int index) => _children[index];

        public int GetChildIndex(T child) => _children.IndexOf(child);

        public T AddChild(T child)
        {
            child.parent?.RemoveChild(child);
            child.parent = (T)this;
            _children.Add(child);
            return child;
        }

        public T RemoveChild(T child)
        {
            if (_children.Remove(child))
                child.parent = null;
            return child;
        }

        /// <summary>
        /// Visits this node and then, when toChild is true, its descendants depth-first, in the
        /// order of their hierarchy ids.
        /// </summary>
        public void Foreach(Action<T> act, bool toChild = true)
        {
            act((T)this);
            if (!toChild) return;
            for (var i = 0; i < _children.Count; i++)
                _children[i].Foreach(act, true);
        }

        internal override TreeCore GetCoreAt(int index) => _children[index];

        internal override void AddCore(TreeCore child)
        {
            var c = child as T;
            if (c == null)
                throw new InvalidCastException($"{child.GetType().Name} can not be a child of {GetType().Name}");
            AddChild(c);
        }
    }

    /// <summary>
    /// Names a tree node type for the tree editor and the registry.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class TreeAttribute : Attribute
    {
        public readonly string name;

        /// <summary>
        /// Where the node is used; a node named without one is for every use.
        /// </summary>
        public pure.assetdb.ScriptUsage ScriptUsage { get; set; } = pure.assetdb.ScriptUsage.All;

        public TreeAttribute(string name)
        {
            this.name = name;
        }

        public TreeAttribute(string name, pure.assetdb.ScriptUsage usage)
        {
            this.name = name;
            ScriptUsage = usage;
        }
    }
}

namespace pure.database
{
    /// <summary>
    /// Where one item (a tree, a script) sits in a packed file: offset and stored size of its page, and its size once
    /// unpacked.
    /// </summary>
    public struct FilePage
    {
        public int offset;
        public int size;
        public int fullsize;

        public override string ToString() => $"offset:{offset}, size:{size}, fullsize:{fullsize}";
    }
}
