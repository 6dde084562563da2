namespace game.ai.firefx
{
	using game.ai.entity;
	using game.mono.range;
	using pure.assetdb;
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.timeScale;
	using UnityEngine;
	
	
	/// <summary>
	/// Action that registers a HitProof on the host for a skill; with Forever it succeeds at
	/// once and keeps no handle, otherwise it runs until done.
	/// </summary>
	[Tree("fx:skillprotect", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_SkillProtect : FirefxAction
	{
		private class Context : BTContext
		{
			public double prevTime;
			public double passTime;
			public HitProof vo;
			
			/// <summary>
			/// Exits any still-active protection so a reset or aborted node never leaves it
			/// registered on the host.
			/// </summary>
			protected override void Clean()
			{
				base.Clean();
				if(vo != null)
				{
					vo.Exit();
					vo = null;
				}
				prevTime = 0;
				passTime = 0;
			}
		}
		
		public SightData sight;
		public SkillProtectMode mode;
		public float duration;
		public TimeScaleType timeScaleType;
		
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<Context>(input);
			ctx.status = CompStatus.COMPLETE;
			var vo = new HitProof_Protect(input.ctrl, sight);
			input.host.hitProofCollection.Add(vo);
			// Forever leaves the protection in the host collection without tracking it, so
			// this node never exits it.
			if(mode != SkillProtectMode.Forever)
			{
				ctx.vo = vo;
				ctx.status = CompStatus.RUNING;
				ctx.prevTime = input.now;
				ctx.passTime = 0;
			}
		}
		
		private bool done(FireFxInput input, Context ctx)
		{
			if(mode == SkillProtectMode.Forever) return false;
			// StopOnHit ends as soon as one hit is absorbed, even before duration runs out.
			if(mode == SkillProtectMode.StopOnHit && ctx.vo.hitCount > 0) return true;
			return input.TimeUp(timeScaleType, duration, ref ctx.prevTime, ref ctx.passTime);
		}
		
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<Context>(input);
			if(ctx.status == CompStatus.RUNING && done(input, ctx))
			{
				var vo = ctx.vo;
				ctx.vo = null;
				vo.Exit();
				// Timing out with no absorbed hit reports Failure, so a tree can branch on whether
				// the protection was used.
				ctx.status = vo.hitCount > 0 ? CompStatus.COMPLETE : CompStatus.FAILURE;
			}
			if(ctx.status != CompStatus.RUNING)
				return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
			return BehaviorStatus.Running;
		}
	}
}
