using System;

namespace pure.database.tree
{
    public abstract partial class TreeCore
    {
        /// <summary>
        /// The id of the object the tree was read from, set by its reader alongside treeSourceKey;
        /// 0 when the reader gives none.
        /// </summary>
        public int treeSourceId { get; set; }
    }

    public abstract partial class RuntimeTreeArray<T>
    {
        /// <summary>
        /// Foreach that hands arg to every visit.
        /// </summary>
        public void Foreach<TArg>(Action<T, TArg> act, TArg arg, bool toChild = true)
        {
            act((T)this, arg);
            if (!toChild) return;
            for (var i = 0; i < numChildren; i++)
                GetChildAt(i).Foreach(act, arg, true);
        }
    }
}
