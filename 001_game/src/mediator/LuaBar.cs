/*
 * Contract that Lua code fulfils for a loading bar; C# calls it through XLua's CSharpCallLua
 * bridge. Also declares a Lua-implemented delegate for mediator events.
 */
using game.ui;
using pure.assetdb;
using XLua;
namespace game.mediator {
    [CSharpCallLua]
    public interface ILuaBar {
        void setPhase(UIRendererBase bar, int phase);
        void onInit(UIRendererBase bar);
        void onUpdate(UIRendererBase bar, float loaded, float total, float speed);
        void onErrorCode(UIRendererBase bar, int errCode);
        void onError(UIRendererBase bar, string errCode);
        void onDestroy(UIRendererBase bar);
        void setVersion(UIRendererBase bar, VersionData v);
        /// <summary>
        /// BlackList excludes Dispose from XLua's generated bridge code.
        /// </summary>
        [BlackList]
        void Dispose();
    }

    /// <summary>
    /// Receives an integer event code together with the mediator it concerns.
    /// </summary>
    [CSharpCallLua]
    public delegate void MediatorEvent(int t, MediatorCore c);


}
