/*
 * Base for host task actions. It holds the Lua file and the enter and exit function names, and
 * calls the chosen function with the task type as an int, or -1 when there is no task. If the
 * lookup fails or yields null, the call is skipped.
 */
using pure.lua;
using XLua;
using pure.stateMachine.machine;
using pure.behavior;

namespace game.ai.machine
{
	public abstract class HostAct_TaskCore : CpxAction
	{
		public string luaFile;
		public string luaEnter;
		public string luaExit;
		protected void CallLuaEnter(HostTask task) {
			LuaFunction func;
			if (LuaManager.TryGetValue( luaFile, luaEnter, out func ) && null!=func ) {
				int taskType = (null != task) ? (int)task.type : -1;
				func.Action<int>(taskType);
			}
		}
		protected void CallLuaExit(HostTask task) {
			LuaFunction func;
			if (LuaManager.TryGetValue( luaFile, luaExit, out func ) && null!=func ) {
				int taskType = (null != task) ? (int)task.type : -1;
				func.Action<int>(taskType);
			}
		}
		protected abstract class TaskContext : RpxContext
		{
			protected abstract void on_clean();
			protected sealed override void Clean()
			{
				this.on_clean();
			}
		}
	}
}
