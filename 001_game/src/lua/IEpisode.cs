using XLua;

namespace game.lua
{
    /// <summary>
    /// 载入界面,表意定义, 此对象含必要有效信息,但不依赖于其它载入数据定义
    /// </summary>
    [CSharpCallLua]
    public interface IEpisode
    {
        /// <summary>
        /// Loading-screen data implemented in Lua. It does not depend on any other loading data.
        /// </summary>
        string   prefab { get; }       // 与业务绑定的载入预制
        float    duration { get; }     // 预定义时间  
        bool     precast { get; }      // 预先加载标记 
        /// <summary>
        /// Called when loading is skipped, instead of waiting for duration to pass.
        /// </summary>
        void     onQuickComplete();    // 快速完成回调 
    }
}
