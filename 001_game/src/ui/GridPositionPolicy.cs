/*
 * Whether a grid fills columns first or rows first, numbered 0 and 1.
 */
using pure.lua;

namespace game.ui {
    /// <summary>
    /// 布局策略
    /// </summary>
    [LuaNameSpace]
    public enum GridPositionPolicy {
        ColumnFirst,
        RowFirst,
    }


}
