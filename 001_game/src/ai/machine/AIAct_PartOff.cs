/*
 * Asks Lua to detach a named child renderer of the entity's model, then stays running until that
 * renderer reports it is off. If the child is missing or the Lua call returns false, the action
 * completes at once.
 */
using game.ai.entity;
using game.lua;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
	[CpxAction("ai:partOff")]
	public class AIAct_PartOff : CpxAction
	{
		/// <summary>
		/// Name looked up among the model renderer's children and also passed to the Lua call.
		/// </summary>
		public string part;

		protected override void OnStart(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<Context>(input);
			var en = input.GetEntity<IModelEntity>();
			var renderer = en.GetAttach<IModelRenderer>()?.GetChildByName(part);
			if (renderer != null && BridgeCallLua.PartOff(en.id, part))
			{
				ctx.renderer = renderer;
				ctx.status = CompStatus.RUNING;
			}
			else
			{
				ctx.renderer = null;
				ctx.status = CompStatus.COMPLETE;
			}
		}

		protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<Context>(input);
			// Only a renderer stored by OnStart is polled; in the null case the status stays at
			// the COMPLETE set there.
			if (ctx.renderer != null && ctx.renderer.isOff)
			{
				ctx.status = CompStatus.COMPLETE;
			}

			return ctx.status.Get();
		}

		private class Context : RpxContext
		{
			internal IChildRenderer renderer;

			protected override void Clean()
			{
				base.Clean();
				renderer = null;
			}
		}
	}
}
