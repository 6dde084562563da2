/*
 * Describes a completion callback implemented in Lua. CSharpCallLua lets C# call onComplete, and
 * Dispose is blacklisted from the bindings.
 */
using XLua;

namespace pure.lua {
    [CSharpCallLua]
    public interface ILuaActionCallBack {
        void onComplete();

        [BlackList]
        void Dispose();
    }
}
