/*
 * Moves an NPC in one fixed direction relative to its facing, for a random duration, while it
 * keeps turning toward its current target. OnStart picks the duration, caches the entity's physics
 * status and swaps in a copy with RVO turned on. OnUpdate then steers the entity and sets the
 * direction and running animator values on each tick until the time runs out. The nested Context's
 * cleanup restores the cached status and stops the entity.
 */
using UnityEngine;
using pure.utils.mathTools;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.assetdb;
using game.ai.entity;
using pure.physic;
using UnityEngine.AI;
using game.ai.runner;
using pure.database;
using game.debug;
using game.mono.range;
using game.mediator;
using UnityEngine.SceneManagement;
using pure.utils.memory;
using pure.utils.debug;
using pure.utils.animation;
using game.mono.area;
using game.ai.auxliliary;

using game.mono.data;

namespace game.ai.scenetree {
	[TreeAttribute("scene:fightWander")]
	public sealed class SceneNpc_FightWander : SceneActBase {

		class Context : BTContext {
			public readonly SpeedSource speedSource = new SpeedSource();
			public PhysicStatus cache;
			public double startTime;
			public float duration;
			public IModelEntity entity;


			/// <summary>
			/// Undoes what OnStart changed, including resetting DirMode to 0. The finally block
			/// clears entity even if a step throws, so a repeated call returns at the first check.
			/// </summary>
			void clear() {
				if (entity == null) return;
				try {

					entity.physicStatus = cache;
					entity.preferVelocity = Vector3.zero;
					entity.velocity = Vector3.zero;
					entity.maxSpeed = 0;

					default(AnimatorSetJob).SetInt(entity, AnimatorType.DirMode, 0);
					speedSource.entity = null;
					
					
					
				} finally {
					entity = null;
				}
			}

			protected override void Clean() {
				base.Clean();
				clear();
			}
		}

		public DirectionMode dir;
		public Vector2 timeRange;
		public float speed;

		protected override void OnStart(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			c.speedSource.entity = input.host;
			c.speedSource.origin = speed;
			c.startTime = input.now;
			// Mathf.Lerp clamps its factor to 0..1. With timeRange (2, 4) and nextRandom 0.25, the
			// duration is 2.5 in the units of input.now.
			c.duration = Mathf.Lerp(timeRange.x, timeRange.y, input.host.nextRandom);
			var entity = input.host;
			c.cache = entity.physicStatus;
			// The original status is cached just above, and Context cleanup restores it.
			entity.physicStatus = new PhysicStatus(entity.physicStatus) {
				useRvo = true
			};
			c.entity = entity;
			c.status = CompStatus.RUNING;
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);

			// Once the time is up, the steering block below is skipped on this same tick and
			// Success is returned.
			if (input.now - c.startTime > c.duration) {
				c.status = CompStatus.COMPLETE;
			}

			var entity = input.host;
			if (c.status == CompStatus.RUNING) {
				var foe = entity.targets.Get(TargetType.Current);
				if (foe != null) {
					entity.LookAt(foe);
				}

				var orient = entity.localOrient;
				var velocity = VectorMath.Rotate(Vector3.forward, orient);
				
				var aniMode = 0;
				switch (dir) {
					case DirectionMode.None:
					case DirectionMode.Forward:
						aniMode = 0;
						break;
					case DirectionMode.Back:
						velocity *= -1;
						aniMode = 1;
						break;
					case DirectionMode.Left:
						// Left uses the flat forward vector turned by GetPerp; Right is the same
						// vector negated.
						velocity = VectorMath.GetPerp(VectorMath.ToVec2(velocity)).ToVec3();
						aniMode = 2;
						break;
					case DirectionMode.Right:
						velocity = VectorMath.GetPerp(VectorMath.ToVec2(velocity)).ToVec3() * -1;
						aniMode = 3;
						break;
				}

				var currV = entity.velocity.ToVec2();
				// 0.001 is a squared planar speed, so the entity counts as running above a speed
				// of about 0.032.
				var isRunning = currV.sqrMagnitude > 0.001f;

				default(AnimatorSetJob).SetInt(entity, AnimatorType.DirMode, aniMode);
				default(AnimatorSetJob).SetBool(entity, AnimatorType.IsRunning, isRunning);

				// The direction is normalized and scaled to a fixed 100, while the speed figure
				// from speedSource goes to maxSpeed separately.
				entity.preferVelocity = velocity.normalized * 100;
				entity.maxSpeed = c.speedSource.Calculate();
			}

			return c.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
		}
	}

}
