using pure.database.tree;

namespace pure.behavior {
    /// <summary>
    /// Per-tree runtime state; Reset returns status to its starting value, Stop halts the tree.
    /// </summary>
    public interface IBTContext {
        /// <summary>
        ///     状态
        /// </summary>
        CompStatus status { get; set; }

        /// <summary>
        ///     状态回归
        /// </summary>
        void Reset();
        /// <summary>
        ///     停止树
        /// </summary>
        void Stop();
    }
}
