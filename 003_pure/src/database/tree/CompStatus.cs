using pure.lua;

namespace pure.database.tree {
    /// <summary>
    ///     作用树单元的状态
    /// </summary>
    [LuaNameSpace]
    public enum CompStatus {
        /// <summary>
        /// IDLE is 0, so a fresh status is idle.
        /// </summary>
        IDLE, //空闲
        WAIT, //等待
        RUNING, //运行中
        COMPLETE, //完成
        FAILURE //失败
    }
}
