/*
 * Passes when a Lua function, required by the module name in lua on the first check, returns true
 * for the transition context.
 */
using pure.lua;
using pure.stateMachine.machine;
using XLua;

namespace pure.stateMachine.builtin
{
	[CpxCondition("luaCondition")]
	public class CpxCondition_Lua : CpxCondition
	{
		public string lua;

		private bool _fetch;
		private LuaFunction _call;

		private void make_lua()
		{
			if (_fetch)
			{
				return;
			}

			// The flag is set before the require, so a load that yields null is never retried and
			// the condition stays false.
			_fetch = true;
			_call = LuaManager.Require<LuaFunction>(lua);
		}

		protected override bool CheckValidate(in TransitionContext ctx)
		{
			make_lua();

			if (_call == null)
			{
				return false;
			}

			return _call.Func<TransitionContext, bool>(ctx);
		}
	}
}
