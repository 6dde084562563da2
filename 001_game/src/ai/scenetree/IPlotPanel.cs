/*
 * A plot display panel with show and hide, implemented on the Lua side through CSharpCallLua.
 */
using XLua;

namespace game.ai.scenetree
{
    /// <summary>
    /// 剧情展示基础接口  
    /// </summary>
    [CSharpCallLua]
    public interface IPlotPanel
    {
        void show(int plotId, bool canQuick, bool canProcess); 
        void hide();
    }
}
