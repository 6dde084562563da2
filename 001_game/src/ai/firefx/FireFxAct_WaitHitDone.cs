/*
 * Waits until the chosen entity's hit collection stops running. OnStart resolves the host, the
 * current target or the preset target, and OnUpdate polls hitCollection.running on each tick. A
 * missing entity leaves nothing to wait for, so the node succeeds straight away.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using System;
	using game.ai.entity;
	using pure.behavior;
	using pure.database.tree;
	
	[Tree("fx:waitHitDone", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_WaitHitDone : FirefxAction
	{
		private class Context : BTContext
		{
			public IModelEntity entity;

			protected override void Clean()
			{
				base.Clean();
				entity = null;
			}
		}

		public SkillTarget target;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<Context>(input);
			// Any other enum value throws ArgumentOutOfRangeException.
			var e = target switch
			{
				SkillTarget.Self => input.host,
				SkillTarget.CurrentTarget => input.currentTarget,
				SkillTarget.MainTarget => input.presetTarget,
				_ => throw new ArgumentOutOfRangeException()
			};
			if(e == null)
			{
				ctx.status = CompStatus.COMPLETE;
				return;
			}

			ctx.status = CompStatus.RUNING;
			ctx.entity = e;
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<Context>(input);
			// The entity is captured once at start, so later target changes do not affect what is
			// awaited.
			if(ctx.status == CompStatus.RUNING && ctx.entity.hitCollection.running == false)
			{
				ctx.status = CompStatus.COMPLETE;
			}
			return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
		}
	}
}
