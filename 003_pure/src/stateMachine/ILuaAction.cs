/*
 * Describes an action implemented in Lua and called from C#. onEnter and onUpdate return ints,
 * onExit takes the context, and Dispose is blacklisted from the bindings.
 */
using XLua;

namespace pure.stateMachine {
    [CSharpCallLua]
    public interface ILuaAction {
        int onEnter(object ctx, object data);
        int onUpdate(object ctx, double now);
        void onExit(object ctx);

        [BlackList]
        void Dispose();
    }
}
