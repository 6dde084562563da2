/*
 * Moves an NPC once along a waypoint path, found by instance id, in a single direction. OnStart
 * reads the idle speed, sets the speed mode and running animator values, then configures a pooled
 * PatrolRuner_Path3D in one-way mode with the forward flag and enters it. OnUpdate ticks the
 * runner until it reports Done. Pause and resume are passed through to the runner.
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
	[TreeAttribute("scene:npcPatrolPath")]
	public sealed class SceneNpc_PatrolPath : SceneActBase {
		class Context : BTContext {
			public PathWayPoint_Dll waypoints;
			public PatrolRuner_Path3D runner;

			public SpeedSource speed = new SpeedSource();

			public void Clear() {
				if (runner != null) {
					runner.Exit();
					runner = null;
				}
			}
			protected override void Clean() {
				base.Clean();
				Clear();
				this.waypoints = null;
				this.runner = null;
			}
		}

		public int path;
		
		public bool forward;

		protected override void OnStart(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);

			c.waypoints = GameObjectUtils.InstanceIdToObject<PathWayPoint_Dll>(path);
			if(!c.waypoints){
				// A path id that does not resolve logs an error and fails the node; OnUpdate then
				// returns Failure without touching a runner.
				GlobalLogger.Error($"{input.host.name}.{this} area {path} lost");
				c.status = CompStatus.FAILURE;
				return;
			}
			var entity = input.host;
			// Speed and animator values are set only here; OnPause and OnResume do not read them
			// again.
			entity.physic.TryGetSpeed(ActionMode.Idle, out var data);
			default(AnimatorSetJob).SetInt(entity, AnimatorType.SpeedMode, data.speedMode);
			default(AnimatorSetJob).SetBool(entity, AnimatorType.IsRunning, true);

			c.speed.entity = entity;
			c.speed.origin = data.speed;
			
			c.runner = PatrolRuner_Path3D.Get();
			c.runner.Set(entity, c.speed);
			c.runner.Preset(c.waypoints, PatrolMode.PathOneWay);
			c.runner.forward = forward;
			c.runner.isOnce = true;

			c.runner.Enter();
			c.status = CompStatus.RUNING;
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			if (c.status == CompStatus.RUNING) {
				c.runner.Tick(input.now);
				if (c.runner.Done) {
					// The runner is exited and released before completing, so Clean's later Clear
					// finds runner null and does nothing.
					c.Clear();
					c.status = CompStatus.COMPLETE;
				}
			}

			// Failure only comes from an unresolved path at start.
			return c.status == CompStatus.FAILURE ? BehaviorStatus.Failure :
				c.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
		}

		protected override void OnPause(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			if (c.runner != null) {
				c.runner.Pause();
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
