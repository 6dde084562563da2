/*
 * Patrols an NPC within a circle of the given radius around its birth point, or around its current
 * position if it has no Aux_Npc data, for one pass. OnStart starts a pooled PatrolRuner_Area with
 * the idle speed. OnUpdate refreshes the speed when needed and ticks the runner until it reports
 * Done. Pause and resume are passed through to the runner.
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
	[TreeAttribute("scene:npcPartrolRange", ScriptUsage.Serialize)]
	public sealed class SceneNpc_PatrolRange : SceneActBase {
		public float radius = 5;

		class Context : BTContext {
			public PatrolRuner_Area runner;
			public readonly SpeedSource speed = new SpeedSource();
			public bool speedOk;

			public void Clear() {
				// Clear also detaches the speed source from the entity and resets speedOk, so the
				// next fetch starts fresh.
				if(runner != null) runner.Exit();
				runner = null;
				speed.entity = null;
				speedOk = false;
			}

			protected override void Clean() {
				base.Clean();
				Clear();
			}
		}

		protected override void OnStart(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);

			c.speed.entity = input.host;
			var entity = input.host;
			// For example, an Aux_Npc with birth point (10, 0, 4) patrols within 5 of that point
			// even after it has wandered away.
			var point = entity.data is Aux_Npc d ? d.birthPoint : entity.position;
			c.runner = PatrolRuner_Area.Get();
			// OnStart does not set speedOk, so the first OnUpdate reads the idle speed again and
			// sets the animator values a second time before marking the speed fetched.
			entity.physic.TryGetSpeed(ActionMode.Idle, out var data);
			c.speed.origin = data.speed;
			default(AnimatorSetJob).SetInt(entity, AnimatorType.SpeedMode,data.speedMode);
			default(AnimatorSetJob).SetBool(entity, AnimatorType.IsRunning,true);
			c.runner.Set(entity, c.speed);
			c.runner.Preset(radius, point);
			c.runner.isOnce = true;
			c.runner.Enter();
			c.status = CompStatus.RUNING;
		}

		static void fetch_speed(IModelEntity entity, Context ctx) {
			if (!ctx.speedOk) {
				ctx.speedOk = entity.physic.TryGetSpeed(ActionMode.Idle, out var data);
				default(AnimatorSetJob).SetInt(entity, AnimatorType.SpeedMode, data.speedMode);
				default(AnimatorSetJob).SetBool(entity, AnimatorType.IsRunning, true);
				ctx.speed.entity = entity;
				ctx.speed.origin = data.speed;
			}
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			if (c.status == CompStatus.RUNING) {
				fetch_speed(input.host, c);
				c.runner.Tick(input.now);
				if (c.runner.Done) {
					c.Clear();
					c.status = CompStatus.COMPLETE;
				}
			}

			// No failure path exists here, so any status other than running is reported as
			// Success.
			return c.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
		}

		protected override void OnPause(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			if (c.runner != null) {
				c.runner.Pause();
				// Resetting speedOk makes the first update after resuming read the speed again and
				// reapply the animator values.
				c.speedOk = false;
			}
		}

		protected override void OnResume(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			if (c.runner != null) {
				c.runner.Resume();
			}
		}
	}

}
