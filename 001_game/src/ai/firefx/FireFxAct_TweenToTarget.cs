using pure.assetdb;
namespace game.ai.firefx
{
	using game.ai.entity;
	using pure.utils.tween;
	using pure.behavior;
	using pure.database.tree;
	
	using UnityEngine;
	/// <summary>
	/// Moves the host in a straight line to the chosen target's position plus offset over
	/// duration, following the target if it moves meanwhile; without a target it ends at once.
	/// </summary>
	[Tree("fx:tweenToTarget", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_TweenToTarget : FirefxAction
	{
		private class Context : BTContext
		{
			internal IModelEntity target;
			internal Vector3 start;
			internal double startTime;

			protected override void Clean()
			{
				base.Clean();
				target = null;
			}
		}

		public TargetType target;
		public float duration;
		public Vector3 offset;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<Context>(input);
			ctx.target = input.host.targets.Get(target);
			ctx.start = input.host.position;
			ctx.startTime = input.now;
			ctx.status = ctx.target != null ? CompStatus.RUNING : CompStatus.COMPLETE;
		}

		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<Context>(input);
			if (ctx.status != CompStatus.RUNING) return BehaviorStatus.Success;
			var pct = duration > 0 ? (float) ((input.now - ctx.startTime) / duration) : 1f;
			if (pct >= 1f)
			{
				pct = 1f;
				ctx.status = CompStatus.COMPLETE;
			}

			input.host.MoveTo(Vector3.Lerp(ctx.start, ctx.target.position + offset, pct));
			return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
		}
	}
}
