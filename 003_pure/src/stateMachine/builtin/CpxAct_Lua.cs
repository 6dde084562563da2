/*
 * Runs a Lua script as an action. OnStart binds the context, reads TEMP_DATA from the blackboard,
 * creates the script instance through its "new" constructor and calls onEnter with that data.
 * OnUpdate calls onUpdate with the current time.
 */
using pure.behavior;
using pure.database;
using pure.lua;
using pure.stateMachine.machine;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 动作节点-lua行为
    /// </summary>
    [CpxAction("luaAction")]
    public class CpxAct_Lua : CpxAction
    {
        /// <summary>
        /// lua路径
        /// </summary>
        public string lua;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<RpxLuaContext>(input).Set(this, input);
            var data    = input.blackboard.Get<object>(CpxState.TEMP_DATA);
            LuaManager.TryCreateInstance<ILuaAction>(this.lua, out context.action, "new");
            var _code = context.action.onEnter(context, data);
            // A return code of 0 counts as running; any other code is handed to SetStatus as it
            // is.
            if (_code == 0) _code = (int)CompStatus.RUNING;

            context.SetStatus(_code);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<RpxLuaContext>(input);
            var        code    = context.action.onUpdate(context, input.now);
            // The same rule as on enter: 0 keeps the node running.
            if (code == 0) code = (int)CompStatus.RUNING;
            context.SetStatus(code);
            return context.status.Get();
        }
    }
}
