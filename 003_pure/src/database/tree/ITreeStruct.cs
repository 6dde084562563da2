using System;

namespace pure.database.tree {
    /// <summary>
    /// Self-referencing constraint so every tree operation returns and accepts the concrete node
    /// type.
    /// </summary>
    public interface ITreeStruct<T> where T : ITreeStruct<T> {
        /// <summary>
        ///     打开文件夹.文件夹里的内容是否在树里面起作用
        /// </summary>
        bool open { get; set; }

        /// <summary>
        ///     子节点数量
        /// </summary>
        int numChildren { get; }

        /// <summary>
        ///     是否为叶节点
        /// </summary>
        bool IsLeaf { get; }

        /// <summary>
        ///     父节点
        /// </summary>
        T parent { get; }

        /// <summary>
        ///     跟节点
        /// </summary>
        T root { get; }

        /// <summary>
        ///     添加到末尾
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        T AddChild(T child);

        /// <summary>
        ///     添加至某位置
        /// </summary>
        /// <param name="child"></param>
        /// <param name="childIndex"></param>
        /// <returns></returns>
        T AddChildAt(T child, int childIndex);

        /// <summary>
        ///     移除子节点
        /// </summary>
        /// <param name="child"></param>
        /// <param name="dispose">是否释放掉</param>
        /// <returns></returns>
        T RemoveChild(T child, bool dispose = false);

        /// <summary>
        ///     移除某位置的子节点
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dispose">是否释放掉</param>
        /// <returns></returns>
        T RemoveChildAt(int index, bool dispose = false);

        /// <summary>
        /// Returns the child at a position in the order set by AddChild and AddChildAt.
        /// </summary>
        T GetChildAt(int index);

        /// <summary>
        /// Position of a direct child within this node's children.
        /// </summary>
        int GetChildIndex(T child);

        /// <summary>
        ///     根据节点选择条件递归遍历并执行回调
        /// </summary>
        void Foreach(Action<T> act, bool toChild = true);

        /// <summary>
        /// Walks the tree and runs the callback only on nodes matching the predicate.
        /// </summary>
        void Foreach(Action<T> act, Predicate<T> predicate);

        /// <summary>
        /// Produces a new node of the same type; CopyTo instead writes into an existing one.
        /// </summary>
        T Clone();

        /// <summary>
        /// 复制到目标对象
        /// </summary>
        /// <param name="to"></param>
        /// <returns></returns>
        void CopyTo(T to);

        /// <summary>
        /// 是否可插入到obj
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        bool CanInsertTo(T obj);

        /// <summary>
        ///     从父节点移除
        /// </summary>
        void RemoveFromParent(bool autoDispose = false);

        /// <summary>
        ///     判断某个节点是否为当前节点的子孙节点
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool IsDescendantOf(T item);
    }
}
