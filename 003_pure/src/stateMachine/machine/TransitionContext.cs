/*
 * Bundles what a transition check receives: the transition, the controller, the machine, the
 * state, the entity and the current time. LuaCallCSharp exposes it to Lua.
 */
using XLua;

namespace pure.stateMachine.machine {
    [LuaCallCSharp]
    public struct TransitionContext {
        public CpxTransition transtion;
        public RpxController control;
        public RpxMachine machine;
        public RpxState state;
        public IEntity entity;
        public double now;
    }
}
