/*
 * Sets a minimal contract with a single Enter entry point and nothing else.
 */
namespace pure.lua {
    public interface ILuaRunner {
        void Enter();
    }
}
