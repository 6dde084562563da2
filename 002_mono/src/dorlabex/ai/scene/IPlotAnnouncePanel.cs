/*
 * A panel contract that Lua code implements; xLua's CSharpCallLua attribute bridges it so C# can
 * call into Lua.
 */
using XLua;

namespace dorlabex.ai.scene
{
    [CSharpCallLua]
    public interface IPlotAnnouncePanel
    {
        string getPanel();
        void show(string str);
        void hide();
    }
}
