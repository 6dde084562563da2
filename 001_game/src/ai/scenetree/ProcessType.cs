using pure.lua;
using XLua;

namespace game.ai.scenetree
{
    /// <summary>
    /// 播放过程控制 
    /// </summary>
    [LuaNameSpace]
    public enum ProcessType
    {
        /// <summary>
        /// Next moves one step forward. QuickComplete finishes the whole plot at once, so several
        /// plots can share one entry.
        /// </summary>
        Next,              // 进入下一步
        QuickComplete      // 快捷立即完成(多个剧情用同一个就不必分割,可以提供快捷方式) 
    }

}
