/*
 * Walks an NPC around a scene event area, found by instance id, for one patrol pass, with a list
 * of nav switchers passed as exclusions. OnStart resolves the area and exclusions, reads the idle
 * speed into a SpeedSource and starts a pooled PatrolRuner_Area. OnUpdate ticks the runner until
 * it reports Done. Pausing also pauses the runner and makes the speed be read again; the context's
 * Clear exits the runner.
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
using System.Collections.Generic;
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
	[TreeAttribute("scene:npcPatrolArea")]
	public sealed class SceneNpc_PatrolArea : SceneActBase {
		class Context : BTContext {
			public PatrolRuner_Area runner;
			public readonly SpeedSource speed = new SpeedSource();
			public bool speedOk;
			/// <summary>
			/// The list is reused per context: OnStart clears it before refilling, and Clear
			/// empties it.
			/// </summary>
			public List<NavSwitcher_Dll> excludes = new List<NavSwitcher_Dll>();

			public void Clear() {
				if (runner != null) {
					runner.Exit();
					runner = null;
				}

				speedOk = false;
				excludes.Clear();
			}

			protected override void Clean() {
				base.Clean();
				Clear();
			}
		}

		public int area;
		public int[] excludes;

		protected override void OnStart(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			var target = GameObjectUtils.InstanceIdToObject<EventArea_Dll>(area);
			
			if(!target){
				GlobalLogger.Error($"{input.host.name}.{this} area {area} lost");
				c.status = CompStatus.FAILURE;
				return;
			}
			
			c.excludes.Clear();
			for (int i = 0; i < excludes.Length; i++) {
				var ex = GameObjectUtils.InstanceIdToObject<NavSwitcher_Dll>(excludes[i]);
				// Ids that no longer resolve are skipped, so the patrol runs with the remaining
				// exclusions.
				if(ex) c.excludes.Add(ex);
			}
			fetch_speed(input.host, c);
			c.runner = PatrolRuner_Area.Get();
			c.runner.Set(input.host, c.speed).Preset(target).SetExclude(c.excludes);
			c.runner.isOnce = true;
			c.runner.Enter();
			c.status = CompStatus.RUNING;
		}

		static void fetch_speed(IModelEntity entity, Context ctx) {
			if (!ctx.speedOk) {
				// speedOk stays false if the lookup fails, so OnUpdate tries again on each tick;
				// OnPause also resets it.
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
					// Clear exits and nulls the runner, so a later Clean finds nothing left to
					// exit.
					c.Clear();
					c.status = CompStatus.COMPLETE;
				}
			}

			// A missing area gives Failure, a finished patrol gives Success, and anything else
			// gives Running.
			return c.status == CompStatus.FAILURE ? BehaviorStatus.Failure :
				c.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
		}

		protected override void OnPause(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			if (c.runner != null) {
				c.runner.Pause();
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
