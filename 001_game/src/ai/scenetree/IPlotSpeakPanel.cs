/*
 * Extends the plot panel with talk lines from a Lua table and a query for the panel's type.
 */
using XLua;

namespace game.ai.scenetree
{
    /// <summary>
    /// 剧情展示与发言结合的剧情展示面板类型
    /// </summary>
    [CSharpCallLua]
    public interface IPlotSpeakPanel : IPlotPanel
    {
        void      talk(LuaTable tb); // 正常剧情展示
        string    getPanel();        // 获取类型用于前置判断
    }
}
