/*
 * Makes the bullet follow its target for a scaled duration. Each update puts the bullet directly
 * at the target's horizontal position, keeping the height it had at start. With no target it stays
 * at the start position. Fly bullets first run a shield hit test and stop instead of moving on a
 * hit. The action succeeds when the bullet stops or passTime exceeds the duration.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;
using UnityEngine;

namespace game.ai.firefx
{
	[TreeAttribute("fxb:follow", ScriptUsage.NIL)]
	public sealed class BulletAct_Follow : BulletAction
	{
		public float duration;
		public TimeScaleType durationScaleType;
		public bool markAsFlyBullet;

		protected override void OnStart(BulletInput input, BulletOutput output)
		{
			var ctx = GetContext<Context>(input);
			var bullet = input.bullet;

			ctx.startPos = bullet.position;
			if (markAsFlyBullet)
			{
				bullet.isFlyBullet = true;
			}
			
			ctx.prevTime = input.now;
			ctx.passTime = 0;
			ctx.status = CompStatus.RUNING;

		}

		protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
		{
			var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
				var bullet = input.bullet;
				// Example: starting at height 2 with the target at (5, 0, 3), the bullet moves to
				// (5, 2, 3).
				var pos = ctx.startPos;
				if (bullet.target != null)
				{
					pos = bullet.target.position;
					pos.y = ctx.startPos.y;
				}

				// Time is used only to end the action. The bullet jumps straight to the target
				// point every update rather than moving at a speed.
				bullet.timeScale.CalcTime(input.now, durationScaleType, ref ctx.prevTime, ref ctx.passTime);

				if (markAsFlyBullet)
				{
					var vo = new ShieldHitTestJob(bullet.host, bullet.position, pos, bullet.radius);
					if (vo.HitTest())
					{
						bullet.stopped = true;
					}
					else
					{
						UpdateRotate(pos - bullet.position, bullet);
						bullet.MoveTo(pos);
					}
				}
				else
				{
					UpdateRotate(pos - bullet.position, bullet);
					bullet.MoveTo(pos);
				}

				// The comparison is strict, and the check runs after the move, so the bullet is
				// moved once more on the completing update.
				if (bullet.stopped || ctx.passTime > duration)
				{
					ctx.status = CompStatus.COMPLETE;
				}
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
		}

		class Context : BTContext
		{
			internal double prevTime;
			internal double passTime;
            internal Vector3 startPos;

			protected override void Clean()
			{
				base.Clean();
				prevTime = 0;
				passTime = 0;
				startPos = Vector3.zero;
			}
		}

	}
}
