using System.ComponentModel;

namespace pure.database.tree {
    /// <summary>
    /// FullRandom is 0 and therefore the default mode.
    /// </summary>
    public enum CpxRandomMode {
        /// <summary>
        ///     随机模式
        /// </summary>
        [Description("全随机")]
        FullRandom,

        /// <summary>
        ///     列表随机
        /// </summary>
        [Description("列表随机")]
        ListRandom
    }
}
