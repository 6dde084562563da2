/*
 * Checks once, when the node starts, whether the host's action mode equals the configured mode,
 * and succeeds or fails according to the equal flag.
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
	[TreeAttribute("scene:isMode")]
	public sealed class SceneNpc_IsMode : SceneActBase {
		public ActionMode mode;
		public bool equal;
		
		protected override void OnStart(SceneInput input, SceneOutput output) {
			var c = GetContext<DefaultContext>(input);
			var inMode = input.host.mode == mode;
			// With equal false the test is inverted: a host in the mode gives FAILURE, and any
			// other mode gives COMPLETE.
			c.status = inMode == equal ? CompStatus.COMPLETE : CompStatus.FAILURE;
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			var c = GetContext<DefaultContext>(input);
			// The result is fixed at start, so later mode changes are not read.
			return c.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
		}
	}

}
